using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Storage.Common
{
    /// <summary>
    /// Token location: SlotId is a ulong reader number and TokenType a uint media type.
    /// </summary>
    public class TokenInfo
    {
        /// <summary>
        /// Номер считывателя
        /// </summary>
        [JsonPropertyName("slotId")]
        public ulong SlotId { get; set; }

        /// <summary>
        /// Тип носителя
        /// </summary>
        [JsonPropertyName("tokenType")]
        public uint TokenType { get; set; }
    }
}
