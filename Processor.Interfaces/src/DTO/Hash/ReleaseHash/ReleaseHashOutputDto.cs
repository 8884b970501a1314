using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Hash.ReleaseHash
{
    /// <summary>
    /// Выходной класс интерфейса ReleaseHash
    /// </summary>
    public class ReleaseHashOutputDto
    {
        /// <summary>
        /// Буль результата
        /// </summary>
        [JsonPropertyName("result")]
        public bool Result { get; set; }
    }
}
