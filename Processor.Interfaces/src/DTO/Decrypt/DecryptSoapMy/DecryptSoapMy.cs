/*
 * Request and reply for SOAP decryption using content alone, with the reply inheriting
 * "dec_content".
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Decrypt.DecryptSoapMy
{
    public class DecryptSoapMyInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("content")]
        public string Content { get; set; }
    }

    public class DecryptSoapMyOutputDto: DecBaseOuput
    {
    }
}
