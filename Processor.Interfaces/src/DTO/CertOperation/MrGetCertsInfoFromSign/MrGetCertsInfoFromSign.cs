/*
 * Request and reply for reading certificate details out of Base64 signature data, with the reply
 * reusing the StoredCertInfos list.
 */
using Macross.Json.Extensions;
using Processor.Interfaces.DTO.CertOperation.Common;
using Processor.Interfaces.DTO.BaseInfo;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.CertOperation.MrGetCertsInfoFromSign
{
    public class MrGetCertsInfoFromSignInputDto : MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("signDataB64")]
        public string SignDataB64 { get; set; }
    }

    public class MrGetCertsInfoFromSignOutputDto:StoredCertInfos
    {
        /// <summary>
        /// This is the only constructor; it shares the argument's list instead of copying it, and a
        /// null argument throws.
        /// </summary>
        public MrGetCertsInfoFromSignOutputDto(StoredCertInfos certInfos)
        {
            Certificates = certInfos.Certificates;
        }
    }
}
