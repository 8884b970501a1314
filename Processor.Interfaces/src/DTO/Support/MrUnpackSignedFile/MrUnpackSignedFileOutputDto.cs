/*
 * MrUnpackSignedFile response; the extracted data is returned as a string under "unpack_data".
 */
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Support.MrUnpackSignedFile
{
    public class MrUnpackSignedFileOutputDto
    {
        /// <summary>
        /// Данные
        /// </summary>
        [JsonPropertyName("unpack_data")]
        public string UnpackData { get; set; }     
    }
}
