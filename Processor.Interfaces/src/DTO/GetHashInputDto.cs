/*
 * A data contract for a hash request: datacms binds to a byte array, while encoding and algorithm
 * arrive as plain strings with no validation here.
 */
using System.Runtime.Serialization;

namespace Processor.Interfaces.DTO
{
    [DataContract]
    public class GetHashInputDto
    {
        [DataMember(Name = "datacms")]
        public byte[] DataCms { get; set; }
        
        [DataMember(Name = "encoding")]
        public string Encoding { get; set; }
        
        [DataMember(Name = "algorithm")]
        public string Algorithm { get; set; }
    }
}
