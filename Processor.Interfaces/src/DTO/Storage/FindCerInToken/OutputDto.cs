/*
 * FindCerInToken response; the execution code comes back as a string under "result".
 */
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Storage.FindCerInToken
{
    public class OutputDto
    {
        /// <summary>
        /// код выполнения
        /// </summary>
        [JsonPropertyName("result")]
        public string Result { get; set; }
    }
}
