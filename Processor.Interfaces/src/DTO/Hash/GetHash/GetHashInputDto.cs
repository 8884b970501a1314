using System;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.GetHash
{
    /// <summary>
    /// Входной класс интерфейса GetHash
    /// </summary>
    public class GetHashInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Ключ для доступа к хэшу
        /// </summary>
        [JsonPropertyName("hashObjectKey")]
        public Guid HashObjectKey { get; set; }
    }
}
