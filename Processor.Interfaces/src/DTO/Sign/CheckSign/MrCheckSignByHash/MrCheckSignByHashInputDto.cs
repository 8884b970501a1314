using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.CheckSign.MrCheckSignByHash
{
    /// <summary>
    /// Verify a signature against a precomputed hash rather than the content itself. Both values
    /// are strings, and the signature is Base64.
    /// </summary>
    public class MrCheckSignByHashInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Хэш, который необходимо проверить
        /// </summary>
        [JsonPropertyName("hash_content")]
        public string HashContent { get; set; }

        /// <summary>
        /// Данные по подписи в Base64
        /// </summary>
        [JsonPropertyName("sgn_content")]
        public string SgnContent { get; set; }
    }
}
