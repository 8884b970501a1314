using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.PinClient.ClientSidePinInputSupport
{
    /// <summary>
    /// Text reply to enabling client-side PIN entry.
    /// </summary>
    public class ClientSidePinInputSupportOutputDto
    {
        /// <summary>
        /// Результат добавления функционала запрашивания пинкода на клиентской части
        /// </summary>
        [JsonPropertyName("textResponse")]
        public string TextResponse { get; set; }
    }
}
