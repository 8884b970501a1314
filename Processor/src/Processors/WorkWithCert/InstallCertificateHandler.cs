/*
 * Installs a certificate given in Base64. The first install goes to LocalMachine when
 * _doclinerStatus.Exist is true, otherwise to CurrentUser. Only when there is no TokenInfo and
 * Exist is true does a second step duplicate the key container into CurrentUser and install the
 * certificate there as well. Every failure is logged, and its message is returned in
 * CallBackResult instead of being thrown.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Helpers.Strings;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.DTO.CertOperation.InstallCertificate;
using Processor.Interfaces.Support;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.ReenroleManager;

namespace Processor.Processors.WorkWithCert
{
    public class InstallCertificateHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        private readonly IDoclinerStatus _doclinerStatus;
        private readonly ITxCrossCrypto _txCrossCrypto;
        private readonly ILogger<InstallCertificateHandler> _logger;

        public InstallCertificateHandler(IDoclinerStatus doclinerStatus, ITxCrossCrypto txCrossCrypto,
            ILogger<InstallCertificateHandler> logger)
        {
            _doclinerStatus = doclinerStatus;
            _txCrossCrypto = txCrossCrypto;
            _logger = logger;
        }

        public override string[] Methods => new[] {global::Processor.Interfaces.Const.MethodNames.InstallCertificate};

        public override Task<OutputDto> Handler(InputDto input)
        {
            try
            {
                using var loadCert = _txCrossCrypto.CreateCertByPublicKeyBase64(input.Base64Cert,
                    _txCrossCrypto.CreateValidator(
                    AdditionalCertParams.CreateDefaultInfoFromInputDto(input)));
                var param = InstallCertificateParamsGenerator(input,
                    _doclinerStatus.Exist ? StoreLocation.LocalMachine : StoreLocation.CurrentUser, loadCert);
                _txCrossCrypto.ReenroleManager.InstallCertificate(param);

                // The same param object is reused, so StoreLocation must be switched to
                // CurrentUser before the call. InstallCertWithContainerDuplicate copies that
                // location into the duplicate request and then installs with it.
                if (input.TokenInfo == null && _doclinerStatus.Exist)
                {
                    param.StoreLocation = StoreLocation.CurrentUser;
                    InstallCertWithContainerDuplicate(input, param);
                }


                return Task.FromResult(new OutputDto());
            }
            catch (Exception e)
            {
                _logger.LogError(e,"Ошибка при попытке установки сертификата!");
                return Task.FromResult(new OutputDto(){CallBackResult = e.Message});
            }
        }

        /// <summary>
        /// Duplicates the container named by the decoded ContainerNameBase64 at
        /// installCertParams.StoreLocation. It then overwrites ContainerName on the shared params
        /// with the name the manager returns, so the second install binds the certificate to the
        /// duplicate.
        /// </summary>
        private void InstallCertWithContainerDuplicate(InputDto input,
            InstallCertificateParams installCertParams)
        {
            var manager = _txCrossCrypto.ReenroleManager;

            var duplicateParam = new CreateContainerDublicateParams()
            {
                ContainerName = input.ContainerNameBase64.ConvertFromBase64(),
                LocalProvider = (TxCrossCrypto.Interface.Enums.CspType) input.LocalCspType,
                Password = input.Password,
                StoreLocation = installCertParams.StoreLocation,
            };

            installCertParams.ContainerName = manager.CreateContainerDublicate(duplicateParam);
            _txCrossCrypto.ReenroleManager.InstallCertificate(installCertParams);
        }

        /// <summary>
        /// Maps input fields onto the install params. The container name is Base64-decoded, and
        /// LocalCspType is cast numerically to CspType.
        /// </summary>
        private static InstallCertificateParams InstallCertificateParamsGenerator(InputDto input, StoreLocation storeType,
            TxCrossCrypto.Interface.Data.InternalAbstract.X509Certificate2Tx loadCert)
        {
            return new InstallCertificateParams()
            {
                TokenInfo = TxCrossTokenInfo.ConvertTokenInfo(input.TokenInfo),
                ContainerName = input.ContainerNameBase64.ConvertFromBase64(),
                Password = input.Password,
                StoreLocation = storeType,
                LocalProvider = (TxCrossCrypto.Interface.Enums.CspType) input.LocalCspType,
                RemoveOtherFromToken = input.RemoveOtherFromToken,
                Certificate = loadCert
            };
        }
    }
}
