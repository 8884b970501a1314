using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.SignXml
{
    /// <summary>
    /// XML signing request: Base64 content plus the SHA-1 thumbprint of the signing certificate.
    /// </summary>
    public class SignXmlInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Данные, которые необходимо подписать
        /// </summary>
        [JsonPropertyName("contentB64")]
        public string ContentB64 { get; set; }
        
        /// <summary>
        /// Sha1 хэш для необходимого сертификата
        /// </summary>
        [JsonPropertyName("cert_thumb")]
        public string CertThumb { get; set; }
    }
}
