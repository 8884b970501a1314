using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.MrCalcHash
{
    /// <summary>
    /// Входной класс интерфейса MrCalcHash
    /// </summary>
    public class MrCalcHashInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Контент, необходимый для хэширования
        /// </summary>
        [JsonPropertyName("content")]
        public string Content { get; set; }
    }
}
