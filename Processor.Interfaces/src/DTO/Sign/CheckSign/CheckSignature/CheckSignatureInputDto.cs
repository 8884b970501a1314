using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.CheckSign.CheckSignature
{
    /// <summary>
    /// Входной класс для команды CheckSignature
    /// </summary>
    public class CheckSignatureInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Данные, которые необходимо проверить
        /// </summary>
        [JsonPropertyName("base64content")]
        public string Base64Content { get; set; }
        
        /// <summary>
        /// Подпись в Base64
        /// </summary>
        [JsonPropertyName("base64signature")]
        public string Base64Signature { get; set; }

        /// <summary>
        /// Серийный номер сертификата для проверки подписи
        /// </summary>
        [JsonPropertyName("signerCertificateSerialNumber")]
        public string SignerCertificateSerialNumber { get; set; }

        /// <summary>
        /// Thumbprint сертификата для проверки подписи
        /// </summary>
        [JsonPropertyName("signerCertificateThumbprint")]
        public string SignerCertificateThumbprint { get; set; }
    }
}
