using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.PinClient.ClientPinInput
{
    /// <summary>
    /// Prompt sent to the client for PIN entry. InputTryLeft counts down toward zero out of
    /// MaxTryCount, and WrongLastInput marks a retry.
    /// </summary>
    public class ClientPinInputDto
    {
        /// <summary>
        /// Предыдущий пинкод введен не верно
        /// </summary>
        [JsonPropertyName("wrongLastInput")]
        public bool WrongLastInput { get; set; }
        
        /// <summary>
        /// Максимальная длина ПИНа
        /// </summary>
        [JsonPropertyName("maxPinLen")]
        public uint MaxPinLen { get; set; }
        
        /// <summary>
        /// Количество оставшихся попыток ввода
        /// </summary>
        [JsonPropertyName("inputTryLeft")]
        public int InputTryLeft { get; set; }
        
        /// <summary>
        /// Максимальное количество попыток ввода ПИНа
        /// </summary>
        [JsonPropertyName("maxTryCount")]
        public int MaxTryCount { get; set; }
    }
}
