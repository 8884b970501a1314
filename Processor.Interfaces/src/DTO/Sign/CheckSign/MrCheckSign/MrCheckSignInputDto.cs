using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.CheckSign.MrCheckSign
{
    /// <summary>
    /// Входные данные метода проверки подписи
    /// </summary>
    public class MrCheckSignInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Контент, который необходимо проверить
        /// </summary>
        [JsonPropertyName("content")]
        public string Content { get; set; }

        /// <summary>
        /// Данные по подписи в Base64
        /// </summary>
        [JsonPropertyName("sgn_content")]
        public string SgnContent { get; set; }
    }
}
