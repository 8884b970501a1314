using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Token.TokenInitialize
{
    /// <summary>
    /// Reply to the token access request; Number travels on the wire as "result".
    /// </summary>
    public class TokenInitializeOutputDto
    {
        /// <summary>
        /// Результат предоставления доступа к токену
        /// </summary>
        [JsonPropertyName("result")]
        public int Number { get; set; }
    }
}
