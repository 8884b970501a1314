using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO
{
    /// <summary>
    /// Ообобщенный класс результата для ошибки
    /// </summary>
    public partial class UniversalErrorResultDto
    {
        /// <summary>
        /// Текст ошибки
        /// </summary>
        [JsonPropertyName("error")]
        public string Error { get; set; }

        /// <summary>
        /// Наименование категории
        /// </summary>
        [JsonPropertyName("category")]
        public string Category { get; set; }

        /// <summary>
        /// Подробности ошибки
        /// </summary>
        [JsonPropertyName("errorInfo")]
        public string ErrorInfo { get; set; }
    }
}
