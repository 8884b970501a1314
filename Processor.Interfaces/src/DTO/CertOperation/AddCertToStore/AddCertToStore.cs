/*
 * Request and reply for adding a certificate to a store: the input adds a content string to the
 * base fields, and the reply reports the outcome as one boolean.
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.CertOperation.AddCertToStore
{
    public class AddCertToStoreInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("content")]
        public string Content { get; set; }
    }

    public class AddCertToStoreOutputDto
    {
        [JsonPropertyName("result")]
        public bool Result { get; set; }
    }
}
