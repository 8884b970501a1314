/*
 * Request and reply for fetching a certificate by the thumbprint sent under "thumbPrint", with the
 * Base64 content returned under "cert_content_B64".
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.CertOperation.MrGetCertificate
{
    public class MrGetCertificateInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("thumbPrint")]
        public string ThumbPrint { get; set; }
    }

    public class MrGetCertificateOutputDto
    { 
        [JsonPropertyName("cert_content_B64")]
        public string CertContentInB64 { get; set; }
    }
}
