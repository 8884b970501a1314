using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Sign.SignSoap
{
    /// <summary>
    /// Класс описывает данные об одной подписи
    /// </summary>
    public class XmlSigner
    {
        /// <summary>
        /// Отпечаток сертификата подписи
        /// </summary>
        [JsonPropertyName("thumb")]
        public string Thumb { get; set; }
        
        /// <summary>
        /// Данные об актёре, участвующим в подписи
        /// </summary>
        [JsonPropertyName("actor")]
        public string Actor { get; set; }

        /// <summary>
        /// Идентификатор, который будет присвоен элементу Signature 
        /// </summary>
        [JsonPropertyName("id")]
        public string Id { get; set; }
    }
    
    /// <summary>
    /// Класс для получения JSON структуры для XmlSigners
    /// </summary>
    public class XmlSignerInfo
    {
        /// <summary>
        /// Parsed form of the "xml_signers" string sent in SignSoapInputDto; one entry per
        /// Signature element.
        /// </summary>
        [JsonPropertyName("xml_signers")]
        public List<XmlSigner> XmlSigners { get; set; }
    }
    
}
