/*
 * Implements the diagnostic probes for Linux by running the provider's configuration tool and the
 * shell, then reading exit codes and standard output. The random-number and licence probes share
 * GetResponseFromProcess, which returns output only for a zero exit code, and they map text
 * matches to true, false or null. A null means the status is unknown and makes the base handler
 * skip the service check. The browser and trusted-domain probes return fixed texts because neither
 * concept applies on this platform.
 */
using Helpers.Business;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.DTO.Support.TestMethod;
using Processor.Interfaces.Support;
using Processor.Processors.Support.TestMethod.Models;
using System;
using System.Diagnostics;
using JalmevoAgent.Interfaces.SystemInfo;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Support.TestMethod
{
    public class LinuxHandler : BaseHandler
    {
        private readonly ILogger<LinuxHandler> _logger;

        /// <summary>
        /// Absolute path of the configuration tool under the amd64 layout; both status probes
        /// invoke it.
        /// </summary>
        private const string CpConfigPath = "/opt/cprocsp/sbin/amd64/cpconfig";

        public LinuxHandler(
            ILoggerFactory loggerFactory,
            ITxCrossCrypto txCrossCrypto,
            IDoclinerStatus dcExistStatus,
            IEnvironmentInfo envInfo
        )
            : base(loggerFactory.CreateLogger<BaseHandler>(), txCrossCrypto, dcExistStatus, envInfo)
        {
            // A second logger for this class's own messages; the base class receives one created
            // for BaseHandler.
            _logger = loggerFactory.CreateLogger<LinuxHandler>();
        }

        public override SupportPlatform SupportPlatform => SupportPlatform.Linux;

        protected override string DetectIeVersion()
        {
            return "IE нет";
        }

        protected override string TrustJalmevoDomain()
        {
            return "Понятия доверенный домен нет";
        }

        protected override bool? GetRgnStatus()
        {
            try
            {
                var consoleOutputValue = GetResponseFromProcess(CpConfigPath, "-hardware rndm -view");
                // A non-zero exit code from the tool makes the status unknown rather than
                // negative.
                if (consoleOutputValue == null)
                    return null;

                // Both markers must appear in the output, compared case-insensitively, for the
                // hardware to count as present; any other output from a successful run yields
                // false.
                if (consoleOutputValue.Contains("Rndm name", StringComparison.InvariantCultureIgnoreCase)
                         && consoleOutputValue.Contains("Rndm level", StringComparison.InvariantCultureIgnoreCase))
                    return true;

                // Newlines are turned into tabs so the tool output stays on one log line.
                _logger.LogWarning($"Предположительно нет в наличии ДСЧ! Полученное сообщение: {consoleOutputValue.Replace("\n", "\t")}");
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при проверке на наличие ДСЧ!");
            }

            return null;
        }

        protected override bool? CheckCpLicense()
        {
            try
            {
                var consoleOutputValue = GetResponseFromProcess(CpConfigPath, "--license -view");
                if (consoleOutputValue == null)
                    return null;

                // Either "Expires" or "permanent" anywhere in the output counts as a valid licence
                // and is tested before "expired"; output containing none of the three words gives
                // null.
                if (consoleOutputValue.Contains("Expires", StringComparison.InvariantCultureIgnoreCase)
                    || consoleOutputValue.Contains("permanent", StringComparison.InvariantCultureIgnoreCase))
                    return true;
                else if (consoleOutputValue.Contains("expired", StringComparison.InvariantCultureIgnoreCase))
                    return false;

                _logger.LogWarning($"Непредвиденный ответ при получении информации о лицензии Крипто Про! Полученное сообщение: {consoleOutputValue.Replace("\n", "\t")}");
                return null;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при проверке на наличие лицензии Крипто Про!");
                return null;
            }
        }

        protected override CheckCpResult CheckCp()
        {
            try
            {
                // grep exits with zero only when some line of the systemctl listing contains the
                // service name, so a zero exit code here means the provider's service unit is
                // listed.
                using var processRes = ExecuteProcess("/bin/bash", "-c \" systemctl | grep cprocsp.service \"");

                if(processRes.ExitCode == 0)
                {
                    return new CheckCpResult
                    {
                        CheckCpCode = CheckCpStatus.Ok
                    };
                }

                _logger.LogWarning($"Exit code отличен от нуля и равен: {processRes.ExitCode}");
                return new CheckCpResult
                {
                    CheckCpCode = CheckCpStatus.ServiceError
                };
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при проверке службы Крипто Про!");
                // Failing to start or run the shell gives the internal-check error status, which
                // is distinct from the service-error status for a non-zero exit code.
                return new CheckCpResult
                {
                    CheckCpCode = CheckCpStatus.IntServiceCheckError
                };
            }
        }

        /// <summary>
        /// Returns the whole standard output of the finished process when it exits with zero;
        /// otherwise it logs the exit code and returns null. The process is disposed when the
        /// method returns.
        /// </summary>
        private string GetResponseFromProcess(string fileName, string args)
        {
            using var processRes = ExecuteProcess(fileName, args);

            if (processRes.ExitCode == 0)
            {
                var res = processRes.StandardOutput.ReadToEnd();
                return res;
            }

            _logger.LogWarning($"Exit code отличен от нуля и равен: {processRes.ExitCode}");
            return null;
        }

        /// <summary>
        /// Starts the program directly, without a shell, with standard output redirected. It blocks
        /// until the process exits, then hands the undisposed process to the caller, who disposes
        /// it with using.
        /// </summary>
        private Process ExecuteProcess(string fileName, string args)
        {
            var process = new Process()
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = fileName,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Arguments = args,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                }
            };
            process.Start();
            process.WaitForExit();

            return process;
        }
    }
}
