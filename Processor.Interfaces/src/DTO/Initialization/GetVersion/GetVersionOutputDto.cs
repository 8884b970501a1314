using System;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Initialization.GetVersion
{
    /// <summary>
    /// Выходной класс для команды GetVersion
    /// </summary>
    public class GetVersionOutputDto
    {
        /// <summary>
        /// Версия КриптоПро
        /// </summary>
        [JsonPropertyName("version")]
        public string Version { get; set; }
    }
}
