using System.Text.Json.Serialization;
using Processor.Interfaces.DTO.BaseInfo;

namespace Processor.Interfaces.DTO.Sign.SignSoap
{
    /// <summary>
    /// SOAP signing request. XmlSigners is a JSON string in the shape of XmlSignerInfo, not a
    /// parsed list.
    /// </summary>
    public class SignSoapInputDto: MinimalInputUniversalObjectDto
    {
        /// <summary>
        /// Данные, которые необходимо подписать
        /// </summary>
        [JsonPropertyName("contentB64")]
        public string ContentB64 { get; set; }
        
        /// <summary>
        /// Сведения для подписантов
        /// </summary>
        [JsonPropertyName("xml_signers")]
        public string XmlSigners { get; set; }
    }
}
