using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.SignData
{
    /// <summary>
    /// Входной класс для команды SignData
    /// </summary>
    public class SignDataInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Данные, которые необходимо подписать
        /// </summary>
        [JsonPropertyName("base64content")]
        public string Base64Content { get; set; }

        /// <summary>
        /// Серийный номер сертификата для подписи
        /// </summary>
        [JsonPropertyName("signerCertificateSerialNumber")]
        public string SignerCertificateSerialNumber { get; set; }

        /// <summary>
        /// Thumbprint сертификата для подписи
        /// </summary>
        [JsonPropertyName("signerCertificateThumbprint")]
        public string SignerCertificateThumbprint { get; set; }
    }
}
