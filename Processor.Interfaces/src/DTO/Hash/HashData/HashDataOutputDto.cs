using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Hash.HashData
{
    /// <summary>
    /// Выходной класс интерфейса HashData
    /// </summary>
    public class HashDataOutputDto
    {
        /// <summary>
        /// Успешность вычисления
        /// </summary>
        [JsonPropertyName("result")]
        public bool Result { get; set; }
    }
}
