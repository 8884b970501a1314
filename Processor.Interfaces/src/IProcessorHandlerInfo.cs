using System;
using System.Reflection;

namespace Processor.Interfaces
{
    /// <summary>
    /// Информация об обработчике (для сохранения данных в кеше)
    /// </summary>
    public interface IProcessorHandlerInfo
    {
        /// <summary>
        /// Экземпляр обработчика
        /// </summary>
        IProcessHandlerBase Handler { get; }

        /// <summary>
        /// Тип для входного параметра
        /// </summary>
        Type InputType { get; }

        /// <summary>
        /// Тип для выходного параметра
        /// </summary>
        Type OutputType { get; }

        /// <summary>
        /// Информация о методе, являющемся основным для обработчика (method Operate)
        /// </summary>
        MethodInfo HandlerMainMethodInfo { get; }
    }
}
