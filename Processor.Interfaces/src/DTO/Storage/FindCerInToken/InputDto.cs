/*
 * FindCerInToken request; it picks the token by slot number and media type through the shared
 * TokenInfo, plus inherited base fields.
 */
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;
using Processor.Interfaces.DTO.Storage.Common;

namespace Processor.Interfaces.DTO.Storage.FindCerInToken
{
    public class InputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Информация о токене
        /// </summary>
        [JsonPropertyName("tokenInfo")]
        public TokenInfo TokenInfo { get; set; }
    }
}
