/*
 * Request and reply for SOAP encryption. The input carries recipient lists of key thumbprints and
 * Base64 keys plus matching lists for the sender, and the reply inherits "enc_content".
 */
using System.Collections.Generic;
using Processor.Interfaces.DTO.BaseInfo;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Encrypt.EncryptSoap
{
    public class EncryptSoapInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("content")]
        public string Content { get; set; }

        [JsonPropertyName("publicKeysArrayThumb")]
        public List<string> PublicKeysArrayThumb { get; set; }

        [JsonPropertyName("publicKeysArrayBase64")]
        public List<string> PublicKeysArrayBase64 { get; set; }

        /// <summary>
        /// The sender lists use their own keys and stay null when omitted.
        /// </summary>
        [JsonPropertyName("publicKeysArrayThumbSender")]
        public List<string> PublicKeysArrayThumbSender { get; set; }

        [JsonPropertyName("publicKeysArrayBase64Sender")]
        public List<string> PublicKeysArrayBase64Sender { get; set; }
    }

    public class EncryptSoapOutputDto: EncBase
    {
    }
}
