/*
 * Relaunches the current executable with the runas verb so Windows asks for administrator rights,
 * then stops this instance once the new process has started. The single-instance lock is released
 * before the launch so the elevated copy can take it, and it is taken back if the launch fails. A
 * caller that is already elevated gets an immediate success reply. Launch failures come back as
 * failed replies rather than exceptions.
 */
using Helpers.Business;
using Helpers.Interfaces.Business;
using Helpers.SystemInfo;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.DTO.Support.TryLaunchAsAdmin;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Processor.Processors.Support.TryLaunchAsAdmin
{
    public class WindowsHandler : TryLaunchAsAdminHandler
    {
        private readonly IHostApplicationLifetime _hostApplicationLifetime;

        public WindowsHandler(ILogger<WindowsHandler> logger, IApplicationLocker onlyOneApplication, IHostApplicationLifetime hostApplicationLifetime)
            : base(logger, onlyOneApplication)
        {
            _hostApplicationLifetime = hostApplicationLifetime;
        }

        public override Task<OutputDto> Handler(InputDto input)
        {
            // An already elevated process gets a success reply without starting anything.
            bool isAdmin = LiteVersion.IsAdmin();
            if (isAdmin)
            {
                return FastResult("Already running as an elevated process", true, LogLevel.Information);
            }

            return GetElevationResult();
        }

        public override SupportPlatform SupportPlatform => SupportPlatform.Windows;

        private static ProcessStartInfo GetProcessStartInfo()
        {
            // A null main module is turned into an exception, which GetElevationResult reports as
            // a failed reply.
            var mainModule = Process.GetCurrentProcess().MainModule;
            if (mainModule == null)
                throw new Exception("Cannot determine main module filename");

            var startInfo = new ProcessStartInfo(mainModule.FileName!)
            {
                UseShellExecute = true,
                Verb = "runas"
            };
            return startInfo;
        }

        private void StartElevatedProcess()
        {
            _logger.LogTrace("Releasing one app instance lock");
            // Released before starting so the new instance does not find the lock still held by
            // this one.
            _onlyOneApplication.UnLock();
            try
            {
                var startInfo = GetProcessStartInfo();

                _logger.LogInformation($"Starting elevated process '{startInfo.FileName}'");
                using var processRes = Process.Start(startInfo);
                if (processRes == null)
                    throw new Exception("Start process failed");

                _logger.LogInformation("Elevated process started. Closing current app instance");
                // Shutdown is requested only after Process.Start has returned a process object.
                _hostApplicationLifetime.StopApplication();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при попытке запустить из под админа!");
                // After a failure this instance tries to take the lock back; a failed re-lock is
                // only logged, and the original exception is rethrown in either case.
                if (!_onlyOneApplication.Lock())
                {
                    _logger.LogWarning("Failed to get ownership of the lock");
                }
                else
                {
                    _logger.LogTrace("One app instance lock recaptured");
                }
                throw;
            }
        }


        private async Task<OutputDto> GetElevationResult()
        {
            try
            {
                StartElevatedProcess();
                return await FastResult("Elevation successful");
            }
            catch (Win32Exception winEx)
            {
                // User either denied the UAC prompt or something went wrong spawning the elevated process:
                // => Keep us unprivileged then..
                return await FastResult(winEx, $"Win32Exception (code {winEx.NativeErrorCode}): {winEx.Message}");

            }
            catch (Exception ex)
            {
                // Anything else went wrong as well, may or may not be security relevant.. anyways.. we don't want
                // to be privileged at the cost of security :P 
                return await FastResult(ex, "No elevation occurred");
            }
        }

    }
}
