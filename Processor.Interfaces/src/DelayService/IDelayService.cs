using System.Threading;
using System.Threading.Tasks;

namespace Processor.Interfaces.DelayService
{
    /// <summary>
    /// Сервис программной задержки
    /// </summary>
    public interface IDelayService
    {
        /// <summary>
        /// Выполнить программную задержку
        /// </summary>
        /// <param name="cancellationToken">Токен отмены</param>
        Task PerformDelay(CancellationToken cancellationToken);
    }
}
