/*
 * Request and reply for classifying a certificate: the input carries the certificate string under
 * "cert", and the reply returns an integer type code, which is 0 when absent.
 */
using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.CertOperation.GetCertificateType
{
    public class GetCertificateTypeInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("cert")]
        public string Cert { get; set; }
    }

    public class GetCertificateTypeOutputDto
    {
        [JsonPropertyName("type")]
        public int Type { get; set; }
    }
}
