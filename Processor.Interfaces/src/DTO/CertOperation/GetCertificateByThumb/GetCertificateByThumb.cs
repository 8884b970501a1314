/*
 * Request and reply for fetching one certificate by thumbprint. The reply carries the certificate
 * in Base64 along with token information and a storage name.
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.Storage.Common;

namespace Processor.Interfaces.DTO.CertOperation.GetCertificateByThumb
{
    public class InputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// The thumbprint to look up arrives under "selectedThumb".
        /// </summary>
        [JsonPropertyName("selectedThumb")]
        public string SelectedThumb { get; set; }
    }

    public class OutputDto
    {
        /// <summary>
        /// Serialized under "base64Cert", not under the property name CertContentInB64.
        /// </summary>
        [JsonPropertyName("base64Cert")]
        public string CertContentInB64 { get; set; }
        /// <summary>
        /// Информация о токене
        /// </summary>
        [JsonPropertyName("tokenInfo")]
        public TokenInfo TokenInfo { get; set; }

        [JsonPropertyName("storageName")]
        public string StorageName { get; set; }
    }
}
