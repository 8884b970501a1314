/*
 * Request and reply for encrypting Base64 content between a sender and a recipient identified by
 * serial number and thumbprint. The reply returns the ciphertext, the initialization vector and
 * the session key as Base64 strings.
 */
using Macross.Json.Extensions;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Encrypt.EncryptData
{
    public class EncryptDataInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("base64content")]
        public string Base64Content { get; set; }

        [JsonPropertyName("senderCertificateSerialNumber")]
        public string SenderCertificateSerialNumber { get; set; }

        [JsonPropertyName("senderCertificateThumbprint")]
        public string SenderCertificateThumbprint { get; set; }

        [JsonPropertyName("recipientCertificateSerialNumber")]
        public string RecipientCertificateSerialNumber { get; set; }

        [JsonPropertyName("recipientCertificateThumbprint")]
        public string RecipientCertificateThumbprint { get; set; }

        /// <summary>
        /// The property name matches this JSON key letter for letter, so clients must send the key
        /// exactly as written.
        /// </summary>
        [JsonPropertyName("base64conrecipientCertificateDatatent")]
        public string Base64ConrecipientCertificateDatatent { get; set; }
    }

    public class EncryptDataOutputDto
    {
        /// <summary>
        /// The reply keys use an uppercase S and I ("base64SessionKey",
        /// "base64InitializationVector"), unlike the lowercase spelling in the decrypt-data input.
        /// </summary>
        [JsonPropertyName("base64EncryptedData")]
        public string Base64EncryptedData { get; set; }

        [JsonPropertyName("base64InitializationVector")]
        public string Base64InitializationVector { get; set; }

        [JsonPropertyName("base64SessionKey")]
        public string Base64SessionKey { get; set; }
    }
}
