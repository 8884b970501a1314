/*
 * Request and reply for listing certificates from a store: the input adds a GOST-only switch that
 * defaults to false, and the reply reuses the StoredCertInfos certificate list.
 */
using Processor.Interfaces.DTO.CertOperation.Common;

using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Text.Json.Serialization;
using System.Text.Json;
using System.Collections.Generic;

namespace Processor.Interfaces.DTO.CertOperation.GetCertFromStore
{
    public class GetCertInfoInputDto: MinimalInputUniversalObjectDto
    {
        [JsonPropertyName("gostOnly")]
        public bool GostOnly { get; set; } = false;
    }

    public class GetCertInfoOutputDto : StoredCertInfos
    {
        /// <summary>
        /// The base constructor runs first; this then swaps in another empty list, so Certificates
        /// is non-null after default construction.
        /// </summary>
        public GetCertInfoOutputDto() {
            Certificates = new List<CertDesc>() ;
        }

        /// <summary>
        /// Shares the given object's list rather than copying it, so later changes through either
        /// are seen by both; a null obj throws.
        /// </summary>
        public GetCertInfoOutputDto(StoredCertInfos obj)
        {
            Certificates = obj.Certificates;
        }
    }
}
