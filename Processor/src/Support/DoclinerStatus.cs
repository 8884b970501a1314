/*
 * Holds a per-scope flag that chooses the certificate store: false gives CurrentUser, and
 * SetSystemStatus sets it, switching to LocalMachine.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.Support;

namespace Processor.Support
{
    public class DoclinerStatus : IDoclinerStatus
    {
        private readonly ILogger<DoclinerStatus> _logger;
        public bool Exist { get; set; }
        public StoreLocation GetActualStore => Exist ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;

        public DoclinerStatus(ILogger<DoclinerStatus> logger)
        {
            _logger = logger;
        }
        
        public void SetSystemStatus()
        {
            _logger.LogInformation("Сменяем статус работы ТА на работу с системным хранилищем!");
            Exist = true;
        }
    }
}
