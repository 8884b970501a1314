using System;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Hash.GetHashObject
{
    /// <summary>
    /// The returned Guid is the key that HashData, GetHash, GetHashTyped and ReleaseHash use to
    /// reach the same hash object.
    /// </summary>
    public class GetHashObjectOutputDto
    {
        /// <summary>
        /// Ключ для доступа к хэшу
        /// </summary>
        [JsonPropertyName("hashObjectKey")]
        public Guid HashObjectKey { get; set; }
    }
}
