/*
 * Adds a certificate given as text to the current user's personal store through the crypto
 * library, reporting success as a boolean.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.BaseInfo;
using Processor.Interfaces.DTO.CertOperation.AddCertToStore;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class AddCertToStoreHandler : ProcessHandlerBase<AddCertToStoreInputDto, AddCertToStoreOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;
        private readonly ILogger<AddCertToStoreHandler> _logger;
        public override string[] Methods { get; } = {MethodNames.AddCertToStore};

        public AddCertToStoreHandler(IServiceProvider provider, ILogger<AddCertToStoreHandler> logger)
        {
            _logger = logger;
            // Resolved from the provider rather than injected directly; GetService returns null
            // when ITxCrossCrypto is not registered.
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override Task<AddCertToStoreOutputDto> Handler(AddCertToStoreInputDto input)
        {
            // This check sits outside the try, so empty content escapes as an exception and
            // becomes an error result in Processor, while later failures return Result false.
            if (string.IsNullOrEmpty(input.Content)) throw new ArgumentException("Передано пустое описание сертификата для добавления!");
            try
            {
                var store = _iTxCrossCrypto.OpenStore(StoreLocation.CurrentUser, "My");
                // The certificate is built from the content with a validator made from the input's
                // parameters, and it is disposed when the method returns, after it has been added.
                using var cert = _iTxCrossCrypto.GetCertificateByPublicKey(input.Content, _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input, false)));
                store.Add(cert);
                return Task.FromResult(new AddCertToStoreOutputDto() { Result = true });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при добавлении сертификата!");
                return Task.FromResult(new AddCertToStoreOutputDto() { Result = false });
            }
        }

    }
}
