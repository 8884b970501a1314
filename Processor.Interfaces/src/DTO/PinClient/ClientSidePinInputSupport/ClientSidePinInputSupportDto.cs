/*
 * Request flagging whether the client side supports PIN input, sent as JSON
 * "clientPinInputSupported" alongside the inherited base fields.
 */
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.PinClient.ClientSidePinInputSupport
{
    public class ClientSidePinInputSupportDto : MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Клиент поддерживает функцию ввода ПИН
        /// </summary>
        [JsonPropertyName("clientPinInputSupported")]
        public bool ClientPinInputSupported { get; set; }
    }
}
