/*
 * Request to verify a signed SOAP message, which is passed base64-encoded in "contentB64" next to
 * the inherited base fields.
 */
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.CheckSign.VerifySignatureSoap
{
    public class VerifySignatureSoapInputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Подписанный SOAP запрос в Base64
        /// </summary>
        [JsonPropertyName("contentB64")]
        public string ContentB64 { get; set; }
    }
}
