using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Sign.CheckSign.CheckSignature
{
    /// <summary>
    /// Выходной класс для команды CheckSignature
    /// </summary>
    public class CheckSignatureOutputDto
    {
        /// <summary>
        /// Результат проверки подписи во входных данных
        /// </summary>
        [JsonPropertyName("correct")]
        public bool Correct { get; set; }
    }
}
