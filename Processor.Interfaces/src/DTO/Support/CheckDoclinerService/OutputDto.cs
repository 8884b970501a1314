using System.Text.Json.Serialization;
using Processor.Interfaces.Enums;

namespace Processor.Interfaces.DTO.Support.CheckDoclinerService
{
    /// <summary>
    /// Status of the local service. WorkedBy is nullable and written as an enum string by
    /// JsonStringEnumMemberConverter, so an unknown runner serializes as null rather than the
    /// default enum value. OtherUserLogin only has meaning for the other-user case.
    /// </summary>
    public class OutputDto
    {
        /// <summary>
        /// Флаг установки службы
        /// </summary>
        [JsonPropertyName("serviceInstalled")]
        public bool ServiceInstalled { get; set; }
        
        /// <summary>
        /// Флаг запуска службы
        /// </summary>
        [JsonPropertyName("isWorked")]
        public bool IsWorked { get; set; }
        
        /// <summary>
        /// Вид работника из под которого запущена служба
        /// </summary>
        [JsonPropertyName("workedBy")]
        [JsonConverter(typeof(JsonStringEnumMemberConverter))]
        public WorkType? WorkedBy { get; set; }
        
        /// <summary>
        /// Логин другого пользователя
        /// </summary>
        [JsonPropertyName("otherUserLogin")]
        public string OtherUserLogin { get; set; }
        
        /// <summary>
        /// Флаг запуска сервиса из под администратора
        /// </summary>
        [JsonPropertyName("isElevated")]
        public bool IsElevated { get; set; }
    }
}
