using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Sign.SignData
{
    /// <summary>
    /// Выходной класс для команды SignData
    /// </summary>
    public class SignDataOutputDto
    {
        /// <summary>
        /// Сформированная подпись данных encryptedData
        /// </summary>
        [JsonPropertyName("base64Signature")]
        public string Base64Signature { get; set; }

        /// <summary>
        /// Содержимое открытого ключа отправителя учета
        /// </summary>
        [JsonPropertyName("base64SenderPublicKey")]
        public string Base64SenderPublicKey { get; set; }
    }
}
