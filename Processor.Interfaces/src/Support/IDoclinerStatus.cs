using System.Security.Cryptography.X509Certificates;

namespace Processor.Interfaces.Support
{
    /// <summary>
    /// Интерфейс состояния сервиса документооборота
    /// </summary>
    public interface IDoclinerStatus
    {
        /// <summary>
        /// Метод установки реального состояния сервиса в системе
        /// </summary>
        void SetSystemStatus();

        /// <summary>
        /// Свойство получения типа Хранилища сертификатов в зависимости от состояния службы
        /// </summary>
        StoreLocation GetActualStore { get; }

        /// <summary>
        /// Служба существует - на ОС установлен сервис/демон Docliner
        /// </summary>
        bool Exist { get; }
    }
}
