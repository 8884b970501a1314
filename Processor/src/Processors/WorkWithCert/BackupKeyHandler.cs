/*
 * Asks the crypto library's reenrole manager to back up a key container, taking the store choice
 * from the shared status object and the rest from the request. On success it returns an empty
 * output. Any failure, including bad base64, is logged and returned as the exception message in
 * CallbackResult.
 */
using Microsoft.Extensions.Logging;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.CertOperation.BackupKey;
using System;
using System.Text;
using System.Threading.Tasks;
using Processor.Interfaces.Support;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.ReenroleManager;
using TxCrossCrypto.Interface.Enums;

namespace Processor.Processors.WorkWithCert
{
    public class BackupKeyHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        private readonly ILogger<BackupKeyHandler> _logger;
        private readonly IDoclinerStatus _doclinerStatus;
        private readonly ITxCrossCrypto _txCrossCrypto;
        public BackupKeyHandler(ILogger<BackupKeyHandler> logger,
                                IDoclinerStatus doclinerStatus, 
                                ITxCrossCrypto txCrossCrypto)
        {
            _logger = logger;
            _doclinerStatus = doclinerStatus;
            _txCrossCrypto = txCrossCrypto;
        }
        public override string[] Methods => new[] { MethodNames.BackupKey };
        public override Task<OutputDto> Handler(InputDto input)
        {
            try
            {
                var iTxReenroleManager = _txCrossCrypto.ReenroleManager;
                var param = new BackupKeyParams()
                {
                    StoreLocation = _doclinerStatus.GetActualStore,
                    BackupCount = input.BackupCount,
                    BothStores = _doclinerStatus.Exist,
                    ContainerName = Encoding.UTF8.GetString(Convert.FromBase64String(input.ContainerNameBase64)),
                    LocalProvider = (CspType)input.LocalCspType,
                    ResponderPassword = input.ResponderPwd,
                    SenderPassword = input.SenderPwd,
                    StorageName = input.StoreName
                };
                iTxReenroleManager.BackupKey(param);
                return Task.FromResult(new OutputDto());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Ошибка при работе метода {MethodNames.BackupKey}");
                return Task.FromResult(new OutputDto()
                {
                    CallbackResult = ex.Message
                });
            }
        }
    }
}
