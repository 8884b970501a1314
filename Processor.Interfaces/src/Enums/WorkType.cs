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
        ByCurrentUser = 3,

        /// <summary>
        /// Служба работает от имени системы
        /// </summary>
        [EnumMember(Value = "serviceCurrentUser")]
        ServiceCurrentUser = 4,

        /// <summary>
        /// Служба работает от имени текущего пользователя
        /// </summary>
        [EnumMember(Value = "localCurrentUser")]
        LocalCurrentUser = 5,

        /// <summary>
        /// Служба работает от имени другого пользователя
        /// </summary>
        [EnumMember(Value = "serviceOtherUser")]
        ServiceOtherUser = 6
    }
}
