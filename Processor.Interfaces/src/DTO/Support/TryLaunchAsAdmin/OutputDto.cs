/*
 * TryLaunchAsAdmin response: a success flag plus a textual reason; Reason has no default, so it
 * stays null unless it is set.
 */
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Support.TryLaunchAsAdmin
{
    public class OutputDto
    {
        /// <summary>
        /// Успешность выполнения
        /// </summary>
        [JsonPropertyName("success")]
        public bool Success { get; set; }
        
        /// <summary>
        /// Тестовый ответ
        /// </summary>
        [JsonPropertyName("reason")]
        public string Reason { get; set; }
    }
}
