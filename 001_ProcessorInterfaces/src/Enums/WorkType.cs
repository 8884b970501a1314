using System.Runtime.Serialization;

namespace Processor.Interfaces.Enums
{
    /// <summary>
    /// Тип создания и хранения сертификата
    /// </summary>
    public enum WorkType
    {
        /// <summary>
        /// Создание и хранение от имени системы
        /// </summary>
        [EnumMember(Value = "bySystem")]
        BySystem = 1,

        /// <summary>
        /// Создание и хранение от имени пользователя
        /// </summary>
        [EnumMember(Value = "byUser")]
        ByUser = 2,

        /// <summary>
        /// Создание и хранение от имени текущего пользователя
        /// </summary>
        [EnumMember(Value = "byCurrentUser")]
        ByCurrentUser = 3
    }
}
