using System.Collections.Generic;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.Storage.Common;

namespace Processor.Interfaces.DTO.Storage.GetStoragesInfo
{
    /// <summary>
    /// Reader description. NameBase64 carries the reader name Base64-encoded alongside the plain
    /// Name. TokenInfo may be absent for a reader that holds no token.
    /// </summary>
    public class StorageInfo
    {
        /// <summary>
        /// Имя считывателя
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }
        
        /// <summary>
        /// Base64 имени считывателя
        /// </summary>
        [JsonPropertyName("nameBase64")]
        public string NameBase64 { get; set; }
        
        /// <summary>
        /// Тип
        /// </summary>
        [JsonPropertyName("type")]
        public int Type { get; set; }
        
        /// <summary>
        /// Даже выключенный считыватель содержит ключевой носитель?
        /// </summary>
        [JsonPropertyName("hasSpace")]
        public bool HasSpace { get; set; }
        
        /// <summary>
        /// Имя карты
        /// </summary>
        [JsonPropertyName("volumeLabel")]
        public string VolumeLabel { get; set; }

        /// <summary>
        /// Информация о токене
        /// </summary>
        [JsonPropertyName("tokenInfo")]
        public TokenInfo TokenInfo { get; set; }
    }
    
    /// <summary>
    /// List of reader descriptions.
    /// </summary>
    public class OutputDto
    {
        /**
         * Массив информации о считывателях
         */
        [JsonPropertyName("storages")]
        public List<StorageInfo> Storages { get; set; }
    }
}
