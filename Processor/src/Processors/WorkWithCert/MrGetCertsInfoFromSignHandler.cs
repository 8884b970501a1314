/*
 * Reads the signers of a Base64-encoded signature and describes their certificates. Empty input is
 * rejected with ArgumentException. Otherwise the data is decoded into a memory stream, the named
 * CurrentUser store is opened, and the store extracts the signer certificates from the stream.
 * Those certificates and the store are then converted into the output DTO.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.DTO.CertOperation.MrGetCertsInfoFromSign;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class MrGetCertsInfoFromSignHandler : ProcessHandlerBase<MrGetCertsInfoFromSignInputDto, MrGetCertsInfoFromSignOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { global::Processor.Interfaces.Const.MethodNames.MrGetCertsInfoFromSign };
        
        public MrGetCertsInfoFromSignHandler(System.IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<MrGetCertsInfoFromSignOutputDto> Handler(MrGetCertsInfoFromSignInputDto input)
        {
            if (string.IsNullOrEmpty(input.SignDataB64))
                throw new ArgumentException($"Передано пустое описание входных данных для получения информации о подписантах!");
            
            // Convert.FromBase64String throws FormatException on malformed Base64, so bad input
            // fails here before the store is opened. The stream is disposed asynchronously when
            // Handler completes.
            await using var signContent = new MemoryStream(Convert.FromBase64String(input.SignDataB64));
            signContent.Position = 0;

            var store = _iTxCrossCrypto.OpenStore(StoreLocation.CurrentUser, input.StoreName);

            var signerCerts = store.GetCertsInfoFromSign(signContent);

            return new MrGetCertsInfoFromSignOutputDto(CertConvertExtensions.ConvertIStoredCertToOutputDto(signerCerts, store));
        }
    }
}
