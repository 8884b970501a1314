using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Hash
{
    /// <summary>
    /// Hash reply under "hash_content", unlike HashBase, which uses "hash".
    /// </summary>
    public class MrHashBase
    {
        /// <summary>
        /// Хэш в кодировке base64
        /// </summary>
        [JsonPropertyName("hash_content")]
        public string HashContent { get; set; }
    }
}
