using System.Threading;

namespace Processor.Interfaces
{
    /// <summary>
    /// Дополнительные параметры запроса
    /// </summary>
    public class AdditionalRequestParams
    {
        /// <summary>
        /// Токен отмены
        /// </summary>
        public CancellationToken CancellationToken { get; set; }

        /// <summary>
        /// Флаг, определяющий необходимость работы с входными параметрами как с Base64-строкой
        /// </summary>
        public bool OperateLikeBase64 { get; set; } = true;
    }
}
