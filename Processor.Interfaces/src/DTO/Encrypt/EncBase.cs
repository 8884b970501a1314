/*
 * Shared reply shape for encryption, holding encrypted content under "enc_content".
 */
using Macross.Json.Extensions;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Encrypt
{
    public class EncBase
    {
        [JsonPropertyName("enc_content")]
        public string EncContent { get; set; }
    }
}
