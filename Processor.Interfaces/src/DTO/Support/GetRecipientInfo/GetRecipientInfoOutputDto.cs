using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Processor.Interfaces.DTO.Support.GetRecipientInfo
{
    /// <summary>
    /// Выходной класс интерфейса GetRecipientInfo
    /// </summary>
    public class GetRecipientInfoOutputDto
    {
        /// <summary>
        /// Информация по получателям
        /// </summary>
        [JsonPropertyName("recipients")]
        public List<RecepientInfo> Recipients { get; set; }
    }
    
    /// <summary>
    /// Класс информации по получателю
    /// </summary>
    public class RecepientInfo
    {
        /// <summary>
        /// Серийный номер сертификата
        /// </summary>
        [JsonPropertyName("serialNumber")]
        public string SerialNumber { get; set; }
        
        /// <summary>
        /// Издатель сертификата
        /// </summary>
        [JsonPropertyName("issuer")]
        public string Issuer { get; set; }
    }
}
