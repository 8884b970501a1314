/*
 * Request and reply for decrypting content sent under "enc_content". The reply declares its own
 * "dec_content" key rather than extending DecBaseOuput.
 */
using Macross.Json.Extensions;
using Processor.Interfaces.DTO.BaseInfo;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Decrypt.MrDecrypt
{
    public class MrDecryptInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("enc_content")]
        public string EncContent { get; set; }
    }

    public class MrDecryptOutputDto
    {
        [JsonPropertyName("dec_content")]
        public string DecContent { get; set; }
    }
}
