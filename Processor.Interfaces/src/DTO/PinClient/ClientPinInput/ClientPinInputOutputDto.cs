using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.PinClient.ClientPinInput
{
    /// <summary>
    /// Client answer: the PIN string, or UserCancelled set when the user declines.
    /// </summary>
    public class ClientPinInputOutputDto
    {
        /// <summary>
        /// Ответ о получении ПИНа
        /// </summary>
        [JsonPropertyName("pinResponse")]
        public string PinResponse { get; set; }
        
        /// <summary>
        /// Ответ об отмене пользователем
        /// </summary>
        [JsonPropertyName("userCancelled")]
        public bool UserCancelled { get; set; }
    }
}
