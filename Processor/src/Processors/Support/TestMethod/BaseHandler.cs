/*
 * Runs the diagnostic test method shared by the platform handlers. It fills a report with the user
 * and machine names, then takes one of two branches chosen by the input's CheckCp flag. With the
 * flag set, it reports the crypto provider version, the random-number hardware status and the
 * licence status, and runs the platform's provider check only when both statuses are known and
 * positive. Without the flag, it reports the OS name, browser version and trusted-domain status.
 * In both branches it then tries to install each certificate the caller supplied, recording one
 * result per certificate.
 */
using Helpers;
using Helpers.Exceptions;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.DTO.Support.TestMethod;
using Processor.Interfaces.Const;
using Processor.Interfaces.Support;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using JalmevoAgent.Interfaces.SystemInfo;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Enums;

namespace Processor.Processors.Support.TestMethod
{
    public abstract class BaseHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        private readonly ILogger<BaseHandler> _logger;
        /// <summary>
        /// Supplies the store location that AddCertToStore opens for every certificate.
        /// </summary>
        private readonly IDoclinerStatus _dcExistStatus;
        private readonly IEnvironmentInfo _envInfo;
        /// <summary>
        /// Protected so that platform subclasses can call the crypto service directly.
        /// </summary>
        protected readonly ITxCrossCrypto txCrossCrypto;

        protected BaseHandler(ILogger<BaseHandler> logger
            , ITxCrossCrypto txCrossCrypto
            , IDoclinerStatus dcExistStatus
            , IEnvironmentInfo envInfo)
        {
            _logger = logger;
            this.txCrossCrypto = txCrossCrypto;
            _dcExistStatus = dcExistStatus;
            _envInfo = envInfo;
        }

        public override string[] Methods => new[] { MethodNames.TestMethod };

        /// <summary>
        /// The five abstract probes below are each platform's own checks; the nullable results mean
        /// "could not determine".
        /// </summary>
        protected abstract string DetectIeVersion();

        protected abstract string TrustJalmevoDomain();

        protected abstract bool? GetRgnStatus();

        protected abstract bool? CheckCpLicense();

        protected abstract Models.CheckCpResult CheckCp();

        public override Task<OutputDto> Handler(InputDto input)
        {
            var outputObject = new OutputDto
            {
                UserName = Environment.UserName,
                ComputerName = Environment.MachineName,
                CheckCerts = new List<CheckCertResult>()
            };

            if (input.CheckCp)
            {
                var cspVersion = txCrossCrypto.GetCspVersion(CspType.Gost2012_256);
                // Formatted as major.minor; for example, major 5 and minor 0 give "5.0".
                outputObject.CpVersion = $"{cspVersion.MajorVer}.{cspVersion.MinorVer}";

                var checkRgnStatus = GetRgnStatus();
                // The failure text is set first and replaced only when the probe returns a value,
                // so a null from GetRgnStatus leaves the "could not check" message in the report.
                outputObject.RngStatus = "Не удалось проверить статус ДСЧ!";
                if (checkRgnStatus.HasValue)
                    outputObject.RngStatus = checkRgnStatus.Value ? "ДСЧ установлен" : "ДСЧ не установлен";

                var checkLicenseCpStatus = CheckCpLicense();
                outputObject.CryptoLicense = "Не удалось проверить валидность лицензии Крипто-Про!";
                if (checkLicenseCpStatus.HasValue)
                    outputObject.CryptoLicense = checkLicenseCpStatus.Value ? "Лицензия Крипто-Про действительна!": "Лицензия Крипто-Про не действительна!";

                // Both probes must be non-null and true; a null or false from either one skips
                // CheckCp and reports code "1".
                if (checkLicenseCpStatus.HasValue
                        && checkLicenseCpStatus.Value
                        && checkRgnStatus.HasValue
                        && checkRgnStatus.Value)
                {
                    var execResult = CheckCp();
                    // The status enum is sent as its numeric value in string form.
                    outputObject.CheckCpCode = ((int)execResult.CheckCpCode).ToString();
                    outputObject.CheckCpMsg = execResult.CheckCpMessage;
                    // A missing in-memory key flag is reported as false.
                    outputObject.KeyInMemory = execResult.StoreKeyInMemory.GetValueOrDefault();
                }
                else
                {
                    outputObject.CheckCpCode = 1.ToString();
                }
            }
            else
            {
                outputObject.OsVersion = _envInfo.SystemInfo.Name;
                outputObject.IeVersion = DetectIeVersion();
                outputObject.TrustedURL = TrustJalmevoDomain();
            }

            // Runs after either branch, so certificates are installed even when only environment
            // information was requested.
            AddCertToStore(input, outputObject);
            return Task.FromResult(outputObject);
        }

        /// <summary>
        /// Installs each supplied certificate into the named store at the location given by the
        /// status service and appends one CheckCertResult per entry. A success entry sets only
        /// Store, while a failure entry also carries the chained exception messages. A null
        /// certificate list adds nothing.
        /// </summary>
        private void AddCertToStore(InputDto input, OutputDto resObject)
        {
            if (input.Base64Certs == null)
                return;

            foreach (var certInfo in input.Base64Certs)
            {
                // Each certificate has its own try block, so a certificate that fails to parse or
                // install does not stop the remaining ones.
                try
                {
                    using var crt = txCrossCrypto.CreateCertByPublicKeyBase64(
                        certInfo.CertBase64, 
                        txCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input, false)));

                    var destinationStore = txCrossCrypto.OpenStore(_dcExistStatus.GetActualStore, certInfo.Store);
                    // On Windows the certificate goes through AddCertificate, and on every other
                    // platform through Add.
                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        destinationStore.AddCertificate(crt);
                    }
                    else
                    {
                        destinationStore.Add(crt);
                    }

                    resObject.CheckCerts.Add(new CheckCertResult { Store = certInfo.Store });
                }
                catch (Exception ex)
                {
                    _logger.LogError("Ошибка при попытке добавления сертификата!");
                    resObject.CheckCerts.Add(new CheckCertResult
                    {
                        Store = certInfo.Store,
                        Result = "Не удалось добавить сертификат. Причина [" + ExceptionHelper.GetAllInnerExceptionMessage(ex) + "]"
                    });
                }
            }
        }
    }
}
