/*
 * A data contract that carries a single serialized uniqueKey member into UniqueKey.
 */
using System.Runtime.Serialization;

namespace Processor.Interfaces.DTO.DeleteToken
{
    [DataContract]
    public class DeleteTokenInputDto
    {
        [DataMember(Name = "uniqueKey")]
        public string UniqueKey { get; set; }
    }
}
