/*
 * Request and reply for encrypting content for keys given as thumbprint and Base64 lists, with the
 * reply inheriting "enc_content".
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Encrypt.MrEncrypt
{
    public class MrEncryptInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("content")]
        public string Content { get; set; }

        [JsonPropertyName("publicKeysArrayThumb")]
        public List<string> PublicKeysArrayThumb { get; set; }

        [JsonPropertyName("publicKeysArrayBase64")]
        public List<string> PublicKeysArrayBase64 { get; set; }
    }
    public class MrEncryptOutDto: EncBase
    {
    }
}
