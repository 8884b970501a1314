using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Hash
{
    /// <summary>
    /// Базовый класс для ответа на хэширование
    /// </summary>
    public class HashBase
    {
        /// <summary>
        /// Хэш в кодировке base64
        /// </summary>
        [JsonPropertyName("hash")]
        public string Hash { get; set; }
    }
}
