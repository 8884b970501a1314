using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.MrCalcHashCert
{
    /// <summary>
    /// Входной класс интерфейса MrCalcHashCert
    /// </summary>
    public class MrCalcHashCertInputDto: MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Контент, необходимый для хэширования
        /// </summary>
        [JsonPropertyName("content")]
        public string Content { get; set; }
        
        /// <summary>
        /// Сертификат
        /// </summary>
        [JsonPropertyName("cert")]
        public string Cert { get; set; }

        /// <summary>
        /// Идентификатор сертификата из памяти
        /// </summary>
        [JsonPropertyName("cert_thumb")]
        public string CertThumb { get; set; }
    }
}
