/*
 * Shared signing result serialized as "sign_content", inherited by attached-signature, SOAP and
 * XML signing responses.
 */
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Sign.Common
{
    public class SignResultDto
    {
        /// <summary>
        /// Подписанные данные
        /// </summary>
        [JsonPropertyName("sign_content")]
        public string SignContent { get; set; }
    }
}
