using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;
using Processor.Interfaces.Enums;

namespace Processor.Interfaces.DTO.Support.TestMethod
{
    /// <summary>
    /// One certificate to check, paired with the store name it belongs to; the same store name
    /// comes back in CheckCertResult.
    /// </summary>
    public class CertDescription
    {
        /// <summary>
        /// Название хранилища
        /// </summary>
        [JsonPropertyName("store")]
        public string Store { get; set; }
        
        /// <summary>
        /// сам сертификат в Base64
        /// </summary>
        [JsonPropertyName("certBase64")]
        public string CertBase64 { get; set; }
    }

    /// <summary>
    /// Diagnostic request: certificates to check, whether to look for CryptoPro, and the local
    /// provider type. LocalCspType is a string here, while the storage requests send it as an int.
    /// </summary>
    public class InputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Массив сертификатов в Base64 для проверки
        /// </summary>
        [JsonPropertyName("base64Certs")]
        public List<CertDescription> Base64Certs { get; set; }

        /// <summary>
        /// Проверка поиска КриптоПро
        /// </summary>
        [JsonPropertyName("checkCp")]
        public bool CheckCp { get; set; }

        /// <summary>
        /// Тип используемого локального криптопровайдера
        /// </summary>
        [JsonPropertyName("localCspType")]
        public string LocalCspType { get; set; }
    }
}
