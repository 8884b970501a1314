using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;
using Processor.Interfaces.DTO.Storage.Common;

using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.CertOperation.LoadAllCerts
{
    /// <summary>
    /// Descriptive fields are sent as strings. Dates are strings here too, unlike the numeric dates
    /// in CertDesc.
    /// </summary>
    public class CertDescription
    {
        /// <summary>
        /// Организация
        /// </summary>
        [JsonPropertyName("org")]
        public string Org { get; set; }
        /// <summary>
        /// Имя (CN из Subject)
        /// </summary>
        [JsonPropertyName("cn")]
        public string Cn { get; set; }
        /// <summary>
        /// Владелец (CN из Issuer)
        /// </summary>
        [JsonPropertyName("cnIssuer")]
        public string CnIssuer { get; set; }
        /// <summary>
        /// Срок действия до
        /// </summary>
        [JsonPropertyName("dtNotAfter")]
        public string DtNotAfter { get; set; }
        /// <summary>
        /// SN из Subject
        /// </summary>
        [JsonPropertyName("sn")]
        public string Sn { get; set; }
        /// <summary>
        /// GN из Subject
        /// </summary>
        [JsonPropertyName("gn")]
        public string Gn { get; set; }
        /// <summary>
        /// ИНН из Subject
        /// </summary>
        [JsonPropertyName("inn")]
        public string Inn { get; set; }
        /// <summary>
        /// СНИЛС из Subject
        /// </summary>
        [JsonPropertyName("snils")]
        public string Snils { get; set; }
        /// <summary>
        /// Идентификатор ключа УЦ
        /// </summary>
        [JsonPropertyName("authorityKeyIdentifier")]
        public string AuthorityKeyIdentifier { get; set; }
        /// <summary>
        /// Отпечаток
        /// </summary>
        [JsonPropertyName("thumb")]
        public string Thumb { get; set; }
        /// <summary>
        /// Серийный номер
        /// </summary>
        [JsonPropertyName("serial")]
        public string SerialNumber { get; set; }
        /// <summary>
        /// Субъект
        /// </summary>
        [JsonPropertyName("subject")]
        public string Subject { get; set; }
        /// <summary>
        /// Срок действия с
        /// </summary>
        [JsonPropertyName("dtNotBefore")]
        public string DtNotBefore { get; set; }
        /// <summary>
        /// Информация о токене
        /// </summary>
        [JsonPropertyName("tokenInfo")]
        public TokenInfo TokenInfo { get; set; }
    }

    /// <summary>
    /// Request for listing all certificates.
    /// </summary>
    public class InputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// The JSON key is PascalCase, unlike the camelCase keys around it, so it must match
        /// exactly.
        /// </summary>
        [JsonPropertyName("ServerTime")]
        public long ServerTime { get; set; }

        /// <summary>
        /// The ForPrint flag defaults to false.
        /// </summary>
        [JsonPropertyName("forPrint")]
        public bool ForPrint { get; set; }
    }

    /// <summary>
    /// The list is null unless the producer assigns it.
    /// </summary>
    public class OutputDto
    {
        [JsonPropertyName("certs")]
        public List<CertDescription> CertDescriptions { get; set; }
    }
}
