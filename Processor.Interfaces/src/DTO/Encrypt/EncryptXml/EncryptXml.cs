/*
 * Request and reply for XML encryption: the input adds content plus thumbprint and Base64 key
 * lists, and the reply inherits "enc_content" from EncBase.
 */
using System.Collections.Generic;
using Processor.Interfaces.DTO.BaseInfo;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Encrypt.EncryptXml
{
    public class EncryptXmlInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("content")]
        public string Content { get; set; }

        [JsonPropertyName("publicKeysArrayThumb")]
        public List<string> PublicKeysArrayThumb { get; set; }

        [JsonPropertyName("publicKeysArrayBase64")]
        public List<string> PublicKeysArrayBase64 { get; set; }
    }

    public class EncryptXmlOutputDto: EncBase
    {
    }
}
