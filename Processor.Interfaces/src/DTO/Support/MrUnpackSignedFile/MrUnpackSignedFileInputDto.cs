/*
 * MrUnpackSignedFile request; the signed data goes in "sgn_data", and the unpacked result returns
 * in MrUnpackSignedFileOutputDto.
 */
using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Support.MrUnpackSignedFile
{
    public class MrUnpackSignedFileInputDto: MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Подписанные данные
        /// </summary>
        [JsonPropertyName("sgn_data")]
        public string SgnData { get; set; }    
    }
}
