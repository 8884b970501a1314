using System;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Hash.GetHashTyped
{
    /// <summary>
    /// Reads the hash held under HashObjectKey; DwType, a string, selects how the hash is returned.
    /// </summary>
    public class GetHashTypedInputDto: MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Ключ для доступа к хэшу
        /// </summary>
        [JsonPropertyName("hashObjectKey")]
        public Guid HashObjectKey { get; set; }
        
        /// <summary>
        /// Тип данных хэша
        /// </summary>
        [JsonPropertyName("dwType")]
        public string DwType { get; set; }
    }
}
