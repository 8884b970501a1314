/*
 * Builds a certificate request and optionally signs it as an attached PKCS#7 message. TokenInfo
 * picks the request source: when it is null, a local request is built using the current store
 * location; otherwise a token request is built. Both branches then follow one rule. Signing
 * happens only when SelectThumb is non-empty and SignRequest is true; SignAttachByCategory then
 * supplies the signed bytes and an expiry flag. Otherwise the raw request bytes are returned.
 */
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.CertOperation.CreateCertificateRequest;
using Processor.Interfaces.Support;
using Processor.Support;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class CreateCertificateRequestHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        private readonly IDoclinerStatus _doclinerStatus;
        private readonly ITxCrossCrypto _txCrossCrypto;

        public CreateCertificateRequestHandler(IDoclinerStatus doclinerStatus, ITxCrossCrypto txCrossCrypto)
        {
            _doclinerStatus = doclinerStatus;
            _txCrossCrypto = txCrossCrypto;
        }
        public override string[] Methods => new[] { global::Processor.Interfaces.Const.MethodNames.CreateCertificateRequest };

        public override Task<OutputDto> Handler(InputDto input)
        {
            if (input.TokenInfo == null)
            {
                // SignAttachByCategory looks up the signing certificate at the same GetActualStore
                // location that is used here.
                var createResult = _txCrossCrypto.ReenroleManager.CreateCertificateRequest(
                    input.ConvertToCertReq(_doclinerStatus.GetActualStore));
                if (!string.IsNullOrEmpty(input.SelectThumb) && input.SignRequest)
                {
                    var (signByte, isExpired) = SignAttachByCategory(createResult.BdRequest, input);
                    return Task.FromResult(createResult.ConvertOutDto(signByte, isExpired));
                }

                // Without signing, the unsigned request bytes are returned and no expiry flag is
                // passed.
                return Task.FromResult(createResult.ConvertOutDto(createResult.BdRequest));
            }
            else
            {
                var createResult = _txCrossCrypto.ReenroleManager.CreateCertificateRequest(input.ConvertToTokenReq());
                // As on the local path, both a thumbprint and the SignRequest flag are needed.
                if (!string.IsNullOrEmpty(input.SelectThumb) && input.SignRequest)
                {
                    var (signByte, isExpired) = SignAttachByCategory(createResult.BdRequest, input);
                    return Task.FromResult(createResult.ConvertOutDto(signByte, isExpired));
                }

                return Task.FromResult(createResult.ConvertOutDto(createResult.BdRequest));
            }
        }

        /// <summary>
        /// Finds SelectThumb in StoreName at the current store location and signs contentToSign
        /// with it. It returns the PKCS#7 output plus whether the certificate's NotAfter is earlier
        /// than local now. For example, a certificate that ended yesterday still produces a
        /// signature, with isExpired true.
        /// </summary>
        private (byte[] signByte, bool isExpired) SignAttachByCategory(byte[] contentToSign, InputDto inputDto)
        {
            var store = _txCrossCrypto.OpenStore(_doclinerStatus.GetActualStore, inputDto.StoreName);
            using var signCert = store.FindByThumb(inputDto.SelectThumb,
                _txCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(inputDto)));
            using var content = new MemoryStream(contentToSign);
            using var signResult = new MemoryStream();
            _txCrossCrypto.Sign.Pkcs7.SignAttachByCategory(content, signResult, signCert);
            if (signResult.CanSeek) signResult.Seek(0, SeekOrigin.Begin);

            return (signResult.ToArray(), signCert.NotAfter < System.DateTime.Now);
        }
    }
}
