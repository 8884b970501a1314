using System.Threading.Tasks;

namespace Processor.Interfaces.Support
{
    /// <summary>
    /// Сервис обработки просроченной лицензии
    /// </summary>
    public interface ICpLicenseExpiresService
    {
        /// <summary>
        /// Receives the collected certificate and licence usage to act on licence expiry.
        /// </summary>
        Task HandleCpLicenseExpiration(ICertificateLicenseInfo certLicenseInfo);
    }
}
