using System;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.HashData
{
    /// <summary>
    /// Входной класс интерфейса HashData
    /// </summary>
    public class HashDataInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Данные для вычисления хэша в кодировке base64
        /// </summary>
        [JsonPropertyName("data")]
        public string Data { get; set; }

        /// <summary>
        /// Ключ доступа к объекту хэширования
        /// </summary>
        [JsonPropertyName("hashObjectKey")]
        public Guid HashObjectKey { get; set; }
    }
}
