/*
 * DeleteContainerFromCsp response; the outcome is a string under JSON "result", not a bool.
 */
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Storage.DeleteContainerFromCsp
{
    public class OutputDto
    {
        /// <summary>
        /// Результат выполнения
        /// </summary>
        [JsonPropertyName("result")]
        public string Result { get; set; }
    }
}
