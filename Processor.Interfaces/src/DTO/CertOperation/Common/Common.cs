using System.Collections.Generic;
using Macross.Json.Extensions;
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.Storage.Common;

namespace Processor.Interfaces.DTO.CertOperation.Common
{
    /// <summary>
    /// A certificate as reported from a store or signature. Dates are numbers here, unlike the
    /// strings in CertDescription.
    /// </summary>
    public class CertDesc
    {
        /// <summary>
        /// Владелец сертификата (CN)
        /// </summary>
        [JsonPropertyName("cn")]
        public string Cn { get; set; }

        /// <summary>
        /// A JSON "o" key that is absent leaves this null.
        /// </summary>
        [JsonPropertyName("o")]
        public string O { get; set; }

        /// <summary>
        /// ИНН юр. лица в сертификате в формате ФНС России
        /// </summary>
        [JsonPropertyName("inn")]
        public string Inn { get; set; }

        /// <summary>
        /// ИНН физ. лица в сертификате, если в сертификат внесен 
        /// ИНН физ. лица, к которому привязан закрытый ключ
        /// </summary>
        [JsonPropertyName("innFl")]
        public string InnFl { get; set; }

        /// <summary>
        /// Серийный номер сертификата
        /// </summary>
        [JsonPropertyName("serialNumber")]
        public string SerialNumber { get; set; }

        /// <summary>
        /// Дата начала действия
        /// </summary>
        [JsonPropertyName("notBefore")]
        public double NotBefore { get; set; }

        /// <summary>
        /// Дата окончания действия
        /// </summary>
        [JsonPropertyName("notAfter")]
        public double NotAfter { get; set; }

        /// <summary>
        /// Кем выдан
        /// </summary>
        [JsonPropertyName("issuer")]
        public string Issuer { get; set; }

        /// <summary>
        /// Отпечаток
        /// </summary>
        [JsonPropertyName("thumb")]
        public string Thumb { get; set; }

        /// <summary>
        /// Отпечаток сертификата издателя
        /// </summary>
        [JsonPropertyName("rootThumb")]
        public string RootThumb { get; set; }

        /// <summary>
        /// Серийный номер корневого сертификата
        /// </summary>
        [JsonPropertyName("rootSerialNumber")]
        public string RootSerialNumber { get; set; }

        /// <summary>
        /// Имя сертификата УЦ, выдавшего сертификат
        /// </summary>
        [JsonPropertyName("rootCN")]
        public string RootCn { get; set; }

        /// <summary>
        /// СНИЛС в сертификате, если в сертификат внесен 
        /// СНИЛС физ. лица, к которому привязан закрытый ключ
        /// </summary>
        [JsonPropertyName("rnsFss")]
        public string RnsFss { get; set; }

        /// <summary>
        /// Расширенное использование ключа
        /// </summary>
        [JsonPropertyName("eku")]
        public string Eku { get; set; }

        /// <summary>
        /// Фамилия, указанная в сертификате
        /// </summary>
        [JsonPropertyName("surName")]
        public string SurName { get; set; }

        /// <summary>
        /// Имя и Отчество, указанные в сертификате
        /// </summary>
        [JsonPropertyName("givenName")]
        public string GivenName { get; set; }

        /// <summary>
        /// Страна/Регион
        /// </summary>
        [JsonPropertyName("country")]
        public string Country { get; set; }

        /// <summary>
        /// Область, республика
        /// </summary>
        [JsonPropertyName("state")]
        public string State { get; set; }

        /// <summary>
        /// Locality, Street, Ou and Title stay null when absent.
        /// </summary>
        [JsonPropertyName("locality")]
        public string Locality { get; set; }

        [JsonPropertyName("street")]
        public string Street { get; set; }

        [JsonPropertyName("ou")]
        public string Ou { get; set; }

        [JsonPropertyName("title")]
        public string Title { get; set; }

        /// <summary>
        /// ОГРН
        /// </summary>
        [JsonPropertyName("ogrn")]
        public string Ogrn { get; set; }

        /// <summary>
        /// Separate from RnsFss, which has its own key. Both may be filled.
        /// </summary>
        [JsonPropertyName("snils")]
        public string Snils { get; set; }

        /// <summary>
        /// Сертификат подписи для ФЛ?
        /// </summary>
        [JsonPropertyName("isFL63Cert")]
        public bool IsFL63Cert { get; set; } = false;

        /// <summary>
        /// The public key body is Base64, paired with the algorithm OID that follows.
        /// </summary>
        [JsonPropertyName("publicKeyBodyInBase64")]
        public string PublicKeyBodyInBase64 { get; set; }

        /// <summary>
        /// The public key OID is passed through as a string.
        /// </summary>
        [JsonPropertyName("publicKeyOID")]
        public string PublicKeyOid { get; set; }

        /// <summary>
        /// Email and ProviderName stay null when absent.
        /// </summary>
        [JsonPropertyName("email")]
        public string Email { get; set; }

        [JsonPropertyName("providerName")]
        public string ProviderName { get; set; }

        /// <summary>
        /// A list, because one certificate can be found in several stores. It is null when omitted.
        /// </summary>
        [JsonPropertyName("storeName")]
        public List<string> StoreName { get; set; }

    }

    /// <summary>
    /// Container for certificate lists. The constructor ensures a non-null empty list.
    /// </summary>
    public class StoredCertInfos 
    {
        /// <summary>
        /// Callers can add to Certificates without a null check unless it is later reassigned.
        /// </summary>
        public StoredCertInfos()
        {
            Certificates = new List<CertDesc>();
        }

        /// <summary>
        /// Deserializing "certificates": null sets this to null, overriding the default.
        /// </summary>
        [JsonPropertyName("certificates")]
        public List<CertDesc> Certificates { get; set; }
    }
}
