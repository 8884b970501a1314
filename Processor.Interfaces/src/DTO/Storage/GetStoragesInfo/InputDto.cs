/*
 * GetStoragesInfo request; the local provider type is an integer "localCspType" here, while
 * TestMethod sends it as a string.
 */
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;
using Processor.Interfaces.Enums;

namespace Processor.Interfaces.DTO.Storage.GetStoragesInfo
{
    public class InputDto: MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Локальный тип провайдера
        /// </summary>
        [JsonPropertyName("localCspType")]
        public int LocalCspType { get; set; }
    }
}
