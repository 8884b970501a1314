using System;

namespace Processor.Interfaces
{
    /// <summary>
    /// Контроллер статистики работы обработчика
    /// </summary>
    public interface IProcessorStatHandler
    {
        /// <summary>
        /// Затраченное время
        /// </summary>
        TimeSpan GetElapsedTime { get; }

        /// <summary>
        /// Фиксация успешного выполнения
        /// </summary>
        void SaveSuccessOfOperate(string methodName);

        /// <summary>
        /// Фиксация неуспешного выполнения
        /// </summary>
        void SaveFailureOfOperate(string methodName);

        /// <summary>
        /// Фиксация отмены выполнения
        /// </summary>
        void SaveCancelOfOperate(string methodName);

        /// <summary>
        /// Фиксация выполнения неподдерживаемого метода
        /// </summary>
        void SaveUnsupportedMethod(string methodName);
    }
}
