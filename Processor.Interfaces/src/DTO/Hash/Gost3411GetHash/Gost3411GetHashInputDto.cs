using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.Gost3411GetHash
{
    /// <summary>
    /// Входной класс интерфейса Gost3411GetHash
    /// </summary>
    public class Gost3411GetHashInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Данные для вычисления хэша в кодировке base64
        /// </summary>
        [JsonPropertyName("data")]
        public string Data { get; set; }
    }
}
