/*
 * Returns one certificate found by thumbprint as Base64 of its raw bytes, plus where its private
 * key lives. The lookup searches the current store location from _doclinerStatus, using a
 * validator that checks only for a private key. If the certificate reports TokenInfo, converted
 * token details are returned. Otherwise the store is reopened at the same location and its private
 * key storage name is reported. The certificate is disposed when Handler returns, after its values
 * have been copied into the output.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.CertOperation.GetCertificateByThumb;
using Processor.Interfaces.Support;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class GetCertificateByThumbHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;
        private readonly IDoclinerStatus _doclinerStatus;

        public override string[] Methods { get; } = {global::Processor.Interfaces.Const.MethodNames.GetCertificateByThumb};

        public GetCertificateByThumbHandler(IDoclinerStatus doclinerStatus, ITxCrossCrypto iTxCrossCrypto)
        {
            _doclinerStatus = doclinerStatus;
            _iTxCrossCrypto = iTxCrossCrypto;
        }

        public override Task<OutputDto> Handler(InputDto input)
        {
            using var cert = _iTxCrossCrypto.GetCertificateByThumbprint(input.SelectedThumb, input.StoreName,
                validModel: _iTxCrossCrypto.CreateValidatorOnlyForPrivateKey(), _doclinerStatus.GetActualStore);

            var returnInfo = new OutputDto
            {
                CertContentInB64 = Convert.ToBase64String(cert.RawData)
            };

            
            if (cert.TokenInfo != null)
            {
                returnInfo.TokenInfo = CertConvertExtensions.ConvertTokenInfo(cert.TokenInfo);
            }
            else
            {
                var actStore = _iTxCrossCrypto.OpenStore(_doclinerStatus.GetActualStore, input.StoreName);
                returnInfo.StorageName = actStore.GetPrivateKeyStoreName(cert);
            }

            return Task.FromResult(returnInfo);
        }
    }
}
