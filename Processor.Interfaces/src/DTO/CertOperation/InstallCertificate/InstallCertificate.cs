/*
 * Request and reply for installing a certificate into a key container named in Base64. The input
 * can also carry a password, a local CSP type, token information and a switch that removes other
 * certificates from the token, which defaults to false.
 */
using Processor.Interfaces.DTO.BaseInfo;

using Processor.Interfaces.DTO.Storage.Common;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.CertOperation.InstallCertificate
{
    public class InputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// containerNameBase64 and base64Cert are both strings in Base64 form.
        /// </summary>
        [JsonPropertyName("containerNameBase64")]
        public string ContainerNameBase64 { get; set; }

        [JsonPropertyName("base64Cert")]
        public string Base64Cert { get; set; }

        [JsonPropertyName("pwd")]
        public string Password { get; set; }

        [JsonPropertyName("localCspType")]
        public int LocalCspType { get; set; }
        /// <summary>
        /// Удаление других сертификатов с токена
        /// </summary>
        [JsonPropertyName("removeOtherFromToken")]
        public bool RemoveOtherFromToken { get; set; } = false;
        /// <summary>
        /// Информация о токене
        /// </summary>
        [JsonPropertyName("tokenInfo")]
        public TokenInfo TokenInfo { get; set; }
    }

    public class OutputDto
    {
        /// <summary>
        /// The key is "callbackResult" while the property is spelled CallBackResult.
        /// </summary>
        [JsonPropertyName("callbackResult")]
        public string CallBackResult { get; set; }
    }
}
