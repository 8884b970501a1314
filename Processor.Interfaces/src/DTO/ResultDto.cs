using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using Processor.Interfaces.Enums;
using Helpers;
using Macross.Json.Extensions;

namespace Processor.Interfaces.DTO
{
    /// <summary>
    /// Элемент, представляющий результат
    /// </summary>
    [DataContract]
    public class ResultDto
    {
        /// <summary>
        /// used only for token data, details unknown.
        /// </summary>
        [DataMember]
        public IEnumerable<X509Certificate2> Certificates { get; set; }

        /// <summary>
        /// Extended value result
        /// </summary>
        [DataMember]
        public dynamic ExtValue { get; set; }
            
        /// <summary>
        /// Детали операции
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Информационная коллекция
        /// </summary>
        [DataMember]
        public NameValueCollection NameValueCollection { get; }

        /// <summary>
        /// Главный результат
        /// </summary>
        [DataMember]
        public object Value { get; set; }

        /// <summary>
        /// Логическое значение
        /// </summary>
        [DataMember]
        public bool HasError { get; set; }
        
        /// <summary>
        /// Описание ошибки
        /// </summary>
        [DataMember]
        public string Error { get; set; }

        /// <summary>
        /// Тип ошибки: BE, CryptoPro, или любой другой из Processor.Interfaces.Enums.CryptoService
        /// </summary>
        [DataMember]
        public string ErrorType { get; set; }

        /// <summary>
        /// Дополнительный элемент с пометкой о закончившемся сроке действия сертификата
        /// </summary>
        [DataMember]
        public bool? IsCertificateActive { get; set; }

        /// <summary>
        /// Последняя запись в журнале
        /// </summary>
        [DataMember]
        public string LastLogRecord { get; set; }

        /// <summary>
        /// Additive information
        /// </summary>
        [DataMember]
        public string AdditiveInformation { get; set; }
        
        /// <summary>
        /// Avaliable algorithms
        /// </summary>
        [DataMember]
        public IEnumerable<string> SupportedAlgorithms { get; set; }

        /// <summary>
        /// Получение алгоритма по-умолчанию с последующим переносом в начало списка
        /// </summary>
        /// <returns>Алгоритм по-умолчанию</returns>
        public string GetDefaultAlgorithm()
        {
            // Throws if SupportedAlgorithms is null; on an empty list the default is null.
            var defaultAlgo = SupportedAlgorithms.FirstOrDefault();
            // Union keeps the first occurrence of each item, so the default ends up first and the
            // later duplicate is dropped. Example: ["a","b","a"] becomes ["a","b"].
            SupportedAlgorithms = new[] { defaultAlgo }.Union(SupportedAlgorithms.Select(x => x));

            return defaultAlgo;
        }

        /// <summary>
        /// Добавить простое информационное сообщение.
        /// </summary>
        /// <param name="key">Ключ сообщения.</param>
        /// <param name="value">Текст сообщения.</param>
        /// <returns>Объект результата.</returns>
        public ResultDto WithInfoMessage(string key, string value)
        {
            // NameValueCollection.Add appends to an existing key rather than replacing, so
            // repeated keys hold several values.
            NameValueCollection.Add(key, value);
            return this;
        }

        /// <summary>
        /// Добавить дополнительный элемент с пометкой о закончившемся сроке действия сертификата. 
        /// </summary>
        /// <param name="isCertificateActive"></param>
        public void SetCertificateState(bool isCertificateActive)
        {
            IsCertificateActive = isCertificateActive;
        }

        /// <summary>
        /// Установить текущий код ошибки.
        /// Автоматически устанавливает ошибку в true.
        /// </summary>
        /// <param name="error">Текст ошибки.</param>
        public void SetError(string error, string errorType, string additive = null)
        {
            // Description is cleared so an earlier success text does not show beside the error.
            Description = "";
            HasError    = true;
            Error       = error;
            ErrorType   = errorType;

            // A null additive leaves any earlier AdditiveInformation in place.
            if (additive != null)
            {
                AdditiveInformation = additive;
            }
        }

        /// <summary>
        /// The collection has no setter, so it is created here and always exists; every result
        /// starts with the work-type note set to the current user.
        /// </summary>
        public ResultDto()
        {
            NameValueCollection = new NameValueCollection
            {
                    { ProviderNote.WorkType, WorkType.ByCurrentUser.ToDescriptionString() }
            };
        }
    }
}
