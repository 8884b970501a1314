using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.MrSign
{
    /// <summary>
    /// Входные данные метода подписи
    /// </summary>
    public class MrSignInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Контент, который необходимо подписать
        /// </summary>
        [JsonPropertyName("content")]
        public string Content { get; set; }
        
        /// <summary>
        /// Идентификатор сертификата в памяти.
        /// Если параметр не передается
        /// либо это поле содержит пустую строку
        /// то контент подписывается автоматически
        /// необращением к памяти
        /// </summary>
        [JsonPropertyName("cert_thumb")]
        public string CertThumb { get; set; }
    }
}
