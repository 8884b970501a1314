using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.MrSignAttach
{
    /// <summary>
    /// Входные данные метода присоединенной подписи
    /// </summary>
    public class MrSignAttachInputDto : MinimalInputUniversalObjectDto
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
