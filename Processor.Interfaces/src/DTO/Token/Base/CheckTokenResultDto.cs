/*
 * A token check result serialized with camel-case names: a name-value collection, a PcscInfoDto
 * sequence and an error string. None are initialized, so absent members stay null.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace Processor.Interfaces.DTO.Token.Base
{
    [DataContract]
    public class CheckTokenResultDto 
    {
        [DataMember(Name = "nameValueCollection")]
        public NameValueCollection NameValueCollection { get; set; }
        
        [DataMember(Name = "value")]
        public IEnumerable<PcscInfoDto> Value { get; set; }
        
        [DataMember(Name = "error")]
        public string Error { get; set; }
    }
}
