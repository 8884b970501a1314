using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Sign.MrSign
{
    /// <summary>
    /// Выходные данные метода подписи
    /// </summary>
    public class MrSignOutputDto
    {
        /// <summary>
        /// Подписанные данные
        /// </summary>
        [JsonPropertyName("sign_content")]
        public string SignContent { get; set; }
    }
}
