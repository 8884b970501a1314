/*
 * Lists certificates eligible for reenrollment from the named store, at LocalMachine when
 * _doclinerStatus.Exist is true, otherwise at CurrentUser. A reference time comes from the input
 * or the local clock and is moved back six months. It is passed, together with input-derived
 * parameters, to the reenroll validator, and the results are converted to the load-all-certs
 * output format.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.DTO.CertOperation.LoadAllCerts;
using Processor.Interfaces.Support;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class LoadAllCertsHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        private readonly ILogger<LoadAllCertsHandler> _logger;
        private readonly ITxCrossCrypto _txCrossCrypto;
        private readonly IDoclinerStatus _doclinerStatus;

        public LoadAllCertsHandler(ILogger<LoadAllCertsHandler> logger, ITxCrossCrypto txCrossCrypto, IDoclinerStatus doclinerStatus)
        {
            _logger = logger;
            _txCrossCrypto = txCrossCrypto;
            _doclinerStatus = doclinerStatus;
        }

        public override string[] Methods => new[] {global::Processor.Interfaces.Const.MethodNames.LoadAllCerts};

        public override Task<OutputDto> Handler(InputDto input)
        {
            _logger.LogTrace("Получаем сертификаты по запросу из метода [LoadAllCerts]");
            var store = _txCrossCrypto.OpenStore( _doclinerStatus.Exist ? StoreLocation.LocalMachine : StoreLocation.CurrentUser, input.StoreName);
            _logger.LogTrace($"Будет использовано время [{input.ServerTime}]");
            var dateValid = DateTime.Now;
            // ServerTime is read as a Windows file time (100-nanosecond intervals since 1601 UTC)
            // and converted to local time. A value of zero means local now is used instead.
            if (input.ServerTime != 0) dateValid = DateTime.FromFileTime(input.ServerTime);
            // The six-month shift applies in both cases. A reference in month 8 gives a cutoff in
            // month 2 of the same year; a reference in month 3 gives month 9 of the prior year.
            dateValid = dateValid.AddMonths(-6);
            var certs = store.GetAllCertificates(_txCrossCrypto.CreateValidatorForReenroll(
                    AdditionalCertParams.CreateDefaultInfoFromInputDto(input),
                    dateValid
                    ));
            _logger.LogTrace("Получили список сертификатов. Конвертим в выходной формат!");
            var outPut = new OutputDto {CertDescriptions = CertConvertExtensions.ConvertCertsToLoadAllCertFormat(certs)};
            _logger.LogTrace("Сконвертили в выходной формат. Работа закончена!");
            return Task.FromResult(outPut);
        }
    }
}
