/*
 * Base request shape that the operation input DTOs extend, carrying the method name, three
 * verification switches and a store name, each bound to a fixed JSON key.
 */
using Macross.Json.Extensions;

using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.BaseInfo
{
    public class MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// [Required] takes effect only where data-annotation validation runs; System.Text.Json
        /// itself leaves the property null when "methodName" is absent.
        /// </summary>
        [Required]
        [JsonPropertyName("methodName")]
        public string MethodName { get; set; }

        [JsonPropertyName("checkChainFlag")]
        public bool CheckChain { get; set; }

        [JsonPropertyName("checkCRLFlag")]
        public bool CheckCrl { get; set; }

        /// <summary>
        /// Initializers survive when the JSON omits the key, so a missing storeName gives "My" and
        /// a missing checkTimeValidityFlag gives true, but an explicit null storeName overrides the
        /// default.
        /// </summary>
        [JsonPropertyName("storeName")]
        public string StoreName { get; set; } = "My";

        [JsonPropertyName("checkTimeValidityFlag")]
        public bool CheckTimeValidity { get; set; } = true;
    }
}
