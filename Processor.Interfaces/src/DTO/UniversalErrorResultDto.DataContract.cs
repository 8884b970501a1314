/*
 * The data-contract side of a partial error result: it declares three serialized members, each
 * explicitly defaulting to null, plus two constructors. The one-argument constructor only assigns
 * Error, so the other members keep their null defaults.
 */
using System.Collections.Specialized;
using System.Runtime.Serialization;

namespace Processor.Interfaces.DTO
{
    [DataContract]
    public partial class UniversalErrorResultDto
    {
        [DataMember(Name = "NameValueCollection")]
        public NameValueCollection NameValueCollection { get; set; } = null;

        [DataMember(Name = "AdditiveInformation")]
        public string AdditiveInformation { get; set; } = null;

        [DataMember(Name = "ErrorType")]
        public string ErrorType { get; set; } = null;

        public UniversalErrorResultDto()
        {
        }

        public UniversalErrorResultDto(string error)
        {
            Error = error;
        }
    }
}
