/*
 * Carries a key backup request as a data contract whose serialized members thumb, path and
 * password bind to the three properties.
 */
using System.Runtime.Serialization;

namespace Processor.Interfaces.DTO
{
    [DataContract]
    public class BackupKeyInputDto
    {
        [DataMember(Name = "thumb")]
        public string Thumb { get; set; }
        
        [DataMember(Name = "path")]
        public string Path { get; set; }
        
        [DataMember(Name = "password")]
        public string Password { get; set; }
    }
}
