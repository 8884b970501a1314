using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Sign.Common
{
    /// <summary>
    /// Содержит общие данные для проверок подписи
    /// </summary>
    public class CheckSignBaseDto
    {
        /// <summary>
        /// Количество подписей в контейнере
        /// </summary>
        [JsonPropertyName("sgnsCount")]
        public int SgnsCount { get; set; }

        /// <summary>
        /// Результат общей проверки подписей
        /// </summary>
        [JsonPropertyName("isSignOK")]
        public bool IsSignOk { get; set; }

        /// <summary>
        /// Коллекция информации, о найденных подписях
        /// </summary>
        [JsonPropertyName("sgnsInfo")]
        public List<Sgns> SgnsInfo { get; set; }
    }

    /// <summary>
    /// Найденные подписи
    /// </summary>
    public class Sgns
    {
        /// <summary>
        /// Результат проверки сертификата t, если PKIX = 2 (только сертификат)
        /// </summary>
        [JsonPropertyName("certValid")]
        public bool CertValid { get; set; }

        /// <summary>
        /// Результат проверки подписи
        /// </summary>
        [JsonPropertyName("sgnValid")]
        public bool SgnValid { get; set; }

        /// <summary>
        /// Наименование подписанта
        /// </summary>
        [JsonPropertyName("sgnCN")]
        public string SgnCn { get; set; }

        /// <summary>
        /// Время подписи
        /// </summary>
        [JsonPropertyName("sgnDT")]
        public DateTime SgnDt { get; set; }

        /// <summary>
        /// Отпечаток сертификата подписи
        /// </summary>
        [JsonPropertyName("sgnCertThumb")]
        public string SgnCertThumb { get; set; }

        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        [JsonPropertyName("errMsg")]
        public string ErrMsg { get; set; }

        /// <summary>
        /// Открытый ключ подписи
        /// </summary>
        [JsonPropertyName("publicKeyBodyInBase64")]
        public string PublicKeyBodyInBase64 { get; set; }
        
        /// <summary>
        /// Separate from SgnValid and CertValid; serialized as "signOK".
        /// </summary>
        [JsonPropertyName("signOK")]
        public bool SignOk { get; set; }
    }
}
