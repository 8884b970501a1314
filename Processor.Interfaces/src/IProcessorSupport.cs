using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading.Tasks;

namespace Processor.Interfaces
{
    /// <summary>
    /// Поддержка работы, обработка запросов
    /// </summary>
    public interface IProcessorSupport
    {
        /// <summary>
        /// Получение имени метода из входного потока
        /// </summary>
        /// <param name="input">Входной поток (параметры запроса)</param>
        /// <returns>Наименование вызываемого метода</returns>
        Task<string> RetrieveMethodName(Stream input);

        /// <summary>
        /// Поиск обработчика, выполняющей операцию, на которую укажет передаваемый запрос
        /// </summary>
        /// <param name="methodName">Имя метода обработчика</param>
        /// <returns>Экземпляр обработчика</returns>
        IProcessorHandlerInfo GetProcessorHandler([NotNull] string methodName);
    }
}
