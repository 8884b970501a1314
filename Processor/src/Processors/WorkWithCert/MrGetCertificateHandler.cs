/*
 * Fetches a certificate by thumbprint from the named store at CurrentUser and returns its raw
 * bytes as Base64. A null or empty ThumbPrint is rejected with ArgumentException before any store
 * access. The validator is built from input parameters, and the certificate is disposed when
 * Handler returns, after RawData has been encoded.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.DTO.CertOperation.MrGetCertificate;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class MrGetCertificateHandler : ProcessHandlerBase<MrGetCertificateInputDto, MrGetCertificateOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { global::Processor.Interfaces.Const.MethodNames.MrGetCertificate };
        
        public MrGetCertificateHandler(System.IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override Task<MrGetCertificateOutputDto> Handler(MrGetCertificateInputDto input)
        {
            if (string.IsNullOrEmpty(input.ThumbPrint))
                throw new ArgumentException($"Передано пустое описание отпечатка сертификата!");

            // Unlike the handlers that read _doclinerStatus, this one always uses the CurrentUser
            // store location.
            using var cert = _iTxCrossCrypto.GetCertificateByThumbprint(input.ThumbPrint, 
                input.StoreName,
                _iTxCrossCrypto.CreateValidator(
                                 AdditionalCertParams.CreateDefaultInfoFromInputDto(input)),
                StoreLocation.CurrentUser);

            return Task.FromResult(new MrGetCertificateOutputDto {CertContentInB64 = Convert.ToBase64String(cert.RawData)});
        }
    }
}
