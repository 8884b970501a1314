/*
 * Request and reply for creating a certificate request. The input adds subject DN, EKU, key and
 * signing options, a validity period in months, provider and identification codes, alternative
 * names, token information and a storage name to the base fields. The reply returns the request
 * text together with the key container and storage details, including a Base64 form of the storage
 * name and a volume label.
 */
using Processor.Interfaces.DTO.CertOperation.Common;

using Macross.Json.Extensions;

using Processor.Interfaces.DTO.BaseInfo;

using System.Collections.Generic;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.Storage.Common;

namespace Processor.Interfaces.DTO.CertOperation.CreateCertificateRequest
{
    /// <summary>
    /// One alternative-name entry as a name/value pair; the input holds a list of these under
    /// "altNames", which stays null when the key is absent.
    /// </summary>
    public class AltName
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("value")]
        public string Value { get; set; }
    }

    public class InputDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// The JSON key "selectedThumb" differs from the property name SelectThumb, so clients must
        /// send the key, not the property name.
        /// </summary>
        [JsonPropertyName("selectedThumb")]
        public string SelectThumb { get; set; }

        /// <summary>
        /// "DN" and "EKU" are bound as uppercase keys, unlike the camel-case keys around them.
        /// </summary>
        [JsonPropertyName("DN")]
        public string Dn { get; set; }

        [JsonPropertyName("EKU")]
        public string Eku { get; set; }

        [JsonPropertyName("signRequest")]
        public bool SignRequest { get; set; }

        [JsonPropertyName("exportedKey")]
        public bool ExportedKey { get; set; }

        [JsonPropertyName("pwd")]
        public string Password { get; set; }

        /// <summary>
        /// Months, localProvider and identificationKind are integers that default to 0 when
        /// omitted.
        /// </summary>
        [JsonPropertyName("months")]
        public int Months { get; set; }

        [JsonPropertyName("localProvider")]
        public int LocalProvider { get; set; }

        [JsonPropertyName("identificationKind")]
        public int IdentificationKind { get; set; }

        [JsonPropertyName("altNames")]
        public List<AltName> AltNames { get; set; }
        /// <summary>
        /// Информация о токене
        /// </summary>
        [JsonPropertyName("tokenInfo")]
        public TokenInfo TokenInfo { get; set; }
        /// <summary>
        /// Имя хранилища
        /// </summary>
        [JsonPropertyName("storageName")]
        public string StorageName { get; set; }
    }

    public class OutputDto
    {
        /// <summary>
        /// The reply key is the all-lowercase "bdrequest".
        /// </summary>
        [JsonPropertyName("bdrequest")]
        public string BdRequest { get; set; }

        [JsonPropertyName("containerName")]
        public string ContainerName { get; set; }

        /// <summary>
        /// certExpired, storageType and the other reply fields are filled by whatever code builds
        /// this reply.
        /// </summary>
        [JsonPropertyName("certExpired")]
        public bool CertExpired { get; set; }
        /// <summary>
        /// Тип хранилища
        /// </summary>
        [JsonPropertyName("storageType")]
        public int StorageType { get; set; }
        /// <summary>
        /// Имя хранилища
        /// </summary>
        [JsonPropertyName("storageName")]
        public string StorageName { get; set; }
        /// <summary>
        /// Имя хранилища
        /// </summary>
        [JsonPropertyName("storageNameBase64")]
        public string StorageNameBase64 { get; set; }
        /// <summary>
        /// Метка тома
        /// </summary>
        [JsonPropertyName("volumeLabel")]
        public string VolumeLabel { get; set; }
    }
}
