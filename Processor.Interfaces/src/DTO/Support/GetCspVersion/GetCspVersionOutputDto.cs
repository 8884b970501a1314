/*
 * GetCspVersion response: a version name plus numeric major and minor parts.
 */
using Processor.Interfaces.Enums;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Support.GetCspVersion
{
    /// <summary>
    /// Выходной класс интерфейса GetCspVersion
    /// </summary>
    public class GetCspVersionOutputDto
    {
        /// <summary>
        /// Имя версии
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Unsigned 64-bit, so a negative JSON value fails deserialization.
        /// </summary>
        [JsonPropertyName("major")]
        public ulong Major { get; set; }

        /// <summary>
        /// Minor component, with the same unsigned range as Major.
        /// </summary>
        [JsonPropertyName("minor")]
        public ulong Minor { get; set; }
    }
}
