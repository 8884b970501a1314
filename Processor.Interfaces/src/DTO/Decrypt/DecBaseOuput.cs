/*
 * Shared reply shape for decryption, holding decrypted content under "dec_content".
 */
using System.Text.Json.Serialization;
using Macross.Json.Extensions;

namespace Processor.Interfaces.DTO.Decrypt
{
    public class DecBaseOuput
    {
        [JsonPropertyName("dec_content")]
        public string DecContent { get; set; }
    }
}
