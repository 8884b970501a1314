/*
 * Request and reply for SOAP decryption: the input adds content plus two lists of public-key
 * thumbprints and Base64 keys, and the reply inherits "dec_content".
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Decrypt.DecryptSoap
{
    public class DecryptSoapInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("content")]
        public string Content { get; set; }

        /// <summary>
        /// Both lists stay null when their keys are omitted.
        /// </summary>
        [JsonPropertyName("publicKeysArrayThumb")]
        public List<string> PublicKeysArrayThumb { get; set; }

        [JsonPropertyName("publicKeysArrayBase64")]
        public List<string> PublicKeysArrayBase64 { get; set; }
    }

    public class DecryptSoapOutputDto: DecBaseOuput
    {
    }
}
