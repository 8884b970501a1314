using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Sign.MrSignByHash
{
    /// <summary>
    /// Выходные данные метода подписи по хэшу
    /// </summary>
    public class MrSignByHashOutDto
    {
        /// <summary>
        /// Подписанные данные
        /// </summary>
        [JsonPropertyName("sign_content")]
        public string SignContent { get; set; }
    }
}
