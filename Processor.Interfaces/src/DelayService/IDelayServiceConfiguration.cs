using System;

namespace Processor.Interfaces.DelayService
{
    /// <summary>
    /// Конфигурация для сервиса программной задержки
    /// </summary>
    public interface IDelayServiceConfiguration
    {
        /// <summary>
        /// Активность выполнения программной задержки
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// Минимальное значение временной задержки (секунды)
        /// </summary>
        TimeSpan MinimumDelaySec { get; }

        /// <summary>
        /// Максимальное значение временной задержки (секунды)
        /// </summary>
        TimeSpan MaximumDelaySec { get; }
    }
}
