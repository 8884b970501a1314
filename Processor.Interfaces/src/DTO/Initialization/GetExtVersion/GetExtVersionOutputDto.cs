using System.Text.Json;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Initialization.GetExtVersion
{
    /// <summary>
    /// Выходной класс для команды GetExtVersion
    /// </summary>
    public class GetExtVersionOutputDto
    {
        /// <summary>
        /// Результат запроса расширенной информации о версии
        /// </summary>
        [JsonPropertyName("result")]
        public string Result { get; set; }
    }
}
