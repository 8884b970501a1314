using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Storage.DeleteContainerFromCsp
{
    /// <summary>
    /// Request to delete a key container. Per the field comment, ContainerName may be the literal
    /// text "None".
    /// </summary>
    public class InputDto: MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Локальный тип провайдера
        /// </summary>
        [JsonPropertyName("localCspType")]
        public int LocalCspType { get; set; }
        
        /// <summary>
        /// наименовании ключевого контейнера или None
        /// </summary>
        [JsonPropertyName("containerName")]
        public string ContainerName { get; set; }
    }
}
