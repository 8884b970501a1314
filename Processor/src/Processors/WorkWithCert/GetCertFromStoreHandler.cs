/*
 * Lists certificates from the named store, always at the CurrentUser location. The validator is
 * built from the input together with its GostOnly flag. The resulting certificates are converted,
 * along with the open store, into the output DTO.
 */
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.DTO.CertOperation.GetCertFromStore;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class GetCertFromStoreHandler : ProcessHandlerBase<GetCertInfoInputDto, GetCertInfoOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { global::Processor.Interfaces.Const.MethodNames.GetCertificatesFromStore };

        public GetCertFromStoreHandler(System.IServiceProvider provider)
        {
            // The crypto service is resolved from the provider once, when the handler is
            // constructed, not on each call.
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override Task<GetCertInfoOutputDto> Handler(GetCertInfoInputDto input)
        {
            var store = _iTxCrossCrypto.OpenStore(StoreLocation.CurrentUser, input.StoreName);

            var certs = store.GetAllCertificates(_iTxCrossCrypto.CreateValidator(
                AdditionalCertParams.CreateDefaultInfoFromInputDto(input, input.GostOnly)));

            return Task.FromResult(new GetCertInfoOutputDto(CertConvertExtensions.ConvertIStoredCertToOutputDto(certs, store)));
        }
    }
}
