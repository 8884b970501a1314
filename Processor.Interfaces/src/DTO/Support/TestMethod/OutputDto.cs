using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Support.TestMethod
{
    /// <summary>
    /// Outcome of one certificate check, keyed by the store name that was sent in CertDescription.
    /// </summary>
    public class CheckCertResult
    {       
        /// <summary>
        /// Название хранилища
        /// </summary>
        [JsonPropertyName("store")]
        public string Store { get; set; }
        
        /// <summary>
        /// Результат проверки
        /// </summary>
        [JsonPropertyName("result")]
        public string Result { get; set; }
    }

    /// <summary>
    /// Diagnostic reply. Every string field except CpVersion defaults to an empty string, so a
    /// check that never ran serializes as "" rather than null. CpVersion and CheckCerts stay null
    /// unless they are filled.
    /// </summary>
    public class OutputDto
    {
        /// <summary>
        /// Версия сервиса КриптоПро
        /// </summary>
        [JsonPropertyName("cpVersion")]
        public string CpVersion { get; set; }
        
        /// <summary>
        /// Ключи в памяти
        /// </summary>
        [JsonPropertyName("keyInMemory")]
        public bool KeyInMemory { get; set; }
        
        /// <summary>
        /// Результаты проверок сертификатов
        /// </summary>
        [JsonPropertyName("checkCerts")]
        public List<CheckCertResult> CheckCerts { get; set; }
        
        /// <summary>
        /// Адрес доверенного источника
        /// </summary>
        [JsonPropertyName("trustedURL")]
        public string TrustedURL { get; set; } = string.Empty;
        
        /// <summary>
        /// Статус генератора случайных чисел
        /// </summary>
        [JsonPropertyName("rngStatus")]
        public string RngStatus { get; set; } = string.Empty;
        
        /// <summary>
        /// Действующая лицензия на локальный криптопровайдер
        /// </summary>
        [JsonPropertyName("cryptoLicense")]
        public string CryptoLicense { get; set; } = string.Empty;
        
        /// <summary>
        /// Результат базовых проверок КриптоПро
        /// </summary>
        [JsonPropertyName("checkCpCode")]
        public string CheckCpCode { get; set; } = string.Empty;
        
        /// <summary>
        /// Сообщение при результате базовых проверки КриптоПро
        /// </summary>
        [JsonPropertyName("checkCpMsg")]
        public string CheckCpMsg { get; set; } = string.Empty;
        
        /// <summary>
        /// Версия ОС
        /// </summary>
        [JsonPropertyName("osVersion")]
        public string OsVersion { get; set; } = string.Empty;
        
        /// <summary>
        /// Версия Internet Explorer
        /// </summary>
        [JsonPropertyName("ieVersion")]
        public string IeVersion { get; set; } = string.Empty;
        
        /// <summary>
        /// Имя пользователя логона
        /// </summary>
        [JsonPropertyName("userName")]
        public string UserName { get; set; } = string.Empty;
        
        /// <summary>
        /// Имя компьютера
        /// </summary>
        [JsonPropertyName("computerName")]
        public string ComputerName { get; set; } = string.Empty;
    }
}
