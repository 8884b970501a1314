/*
 * Request and reply for a hash-object lookup: the input names a hash algorithm as a string, and
 * the reply returns a Guid key.
 */
using System;

using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Hash.GetHashObjectByHash
{
    public class GetHashObjectByHashInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("hashAlgorithm")]
        public string HashAlgorithm { get; set; }
    }

    public class GetHashObjectByHashOutputDto
    {
        /// <summary>
        /// System.Text.Json reads and writes this key as a GUID-formatted string and rejects other
        /// text.
        /// </summary>
        [JsonPropertyName("hashObjectKey")]
        public Guid HashObjectKey { get; set; }

    }
}
