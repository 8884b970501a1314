/*
 * Request and reply for a key backup operation, where the reply hands back a single callback
 * string.
 */
using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.CertOperation.BackupKey
{
    /// <summary>
    /// Identifies the key container by a Base64 name and carries a backup count, a password for
    /// each side and a local CSP type on top of the base fields.
    /// </summary>
    public class InputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("containerNameBase64")]
        public string ContainerNameBase64 { get; set; }

        /// <summary>
        /// Integer fields such as backUpCount and localCspType stay 0 when their keys are missing
        /// from the JSON.
        /// </summary>
        [JsonPropertyName("backUpCount")]
        public int BackupCount { get; set; }

        [JsonPropertyName("senderPwd")]
        public string SenderPwd { get; set; }

        [JsonPropertyName("responderPwd")]
        public string ResponderPwd { get; set; }

        [JsonPropertyName("localCspType")]
        public int LocalCspType { get; set; }
    }

    public class OutputDto
    {
        [JsonPropertyName("callbackResult")]
        public string CallbackResult { get; set; }
    }
}
