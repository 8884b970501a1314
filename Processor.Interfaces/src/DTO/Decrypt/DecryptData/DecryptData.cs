/*
 * Request and reply for decrypting data. The input carries the Base64 ciphertext, sender and
 * recipient certificate identifiers, and the session key and initialization vector, all as
 * strings; the reply returns the decrypted data under "decryptedData".
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Decrypt.DecryptData
{
    public class DecryptDataInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("base64encryptedContent")]
        public string Base64EncryptedContent { get; set; }

        [JsonPropertyName("senderCertificateData")]
        public string SenderCertificateData { get; set; }

        [JsonPropertyName("senderCertificateThumbprint")]
        public string SenderCertificateThumbprint { get; set; }

        [JsonPropertyName("recipientCertificateSerialNumber")]
        public string RecipientCertificateSerialNumber { get; set; }

        [JsonPropertyName("recipientCertificateThumbprint")]
        public string RecipientCertificateThumbprint { get; set; }

        /// <summary>
        /// These keys are spelled "base64sessionKey" and "base64initializationVector", with
        /// lowercase letters after base64, unlike the keys in the encrypt-data reply.
        /// </summary>
        [JsonPropertyName("base64sessionKey")]
        public string Base64SessionKey { get; set; }

        [JsonPropertyName("base64initializationVector")]
        public string Base64InitializationVector { get; set; }
    }

    public class DecryptDataOutputDto
    {
        [JsonPropertyName("decryptedData")]
        public string DecryptedData { get; set; }
    }
}
