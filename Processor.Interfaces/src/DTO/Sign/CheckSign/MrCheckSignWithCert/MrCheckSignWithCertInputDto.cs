using System.Collections.Generic;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.CheckSign.MrCheckSignWithCert
{
    /// <summary>
    /// Входные данные метода проверки подписи с необходимостью передать публичные ключи
    /// </summary>
    public class MrCheckSignWithCertInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Данные по подписи в Base64
        /// </summary>
        [JsonPropertyName("sgn_content")]
        public string SgnContent { get; set; }
        
        /// <summary>
        /// Контент, который необходимо проверить
        /// </summary>
        [JsonPropertyName("content")]
        public string Content { get; set; }

        /// <summary>
        /// Массив публичных ключей по thumbprint сертификата
        /// </summary>
        [JsonPropertyName("publicKeysArrayThumb")]
        public List<string> PublicKeysArrayThumb { get; set; }      

        /// <summary>
        /// Массив публичных ключей по Base64 сертификата
        /// </summary>
        [JsonPropertyName("publicKeysArrayBase64")]
        public List<string> PublicKeysArrayBase64 { get; set; }

    }
}
