using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Support.GetRecipientInfo
{
    /// <summary>
    /// Входной класс интерфейса GetRecipientInfo
    /// </summary>
    public class GetRecipientInfoInputDto: MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Зашифрованный контент в Base64
        /// </summary>
        [JsonPropertyName("base64encryptedContent")]
        public string Base64EncryptedContent { get; set; }
    }
}
