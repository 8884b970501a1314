using System;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.ReleaseHash
{
    /// <summary>
    /// Входной класс интерфейса ReleaseHash
    /// </summary>
    public class ReleaseHashInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Ключ для доступа к хэшу
        /// </summary>
        [JsonPropertyName("hashObjectKey")]
        public Guid HashObjectKey { get; set; }
    }
}
