using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Processor.Interfaces.DTO.Sign.Common;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.CheckSignDto;

namespace TA.TxCrossCrypto.Integration.Extensions
{
    public static class CheckSignExtensions
    {
        /// <summary>
        /// The library's signature check as the reply DTO: the whole is OK only when there is a
        /// signer and every signer has a valid signature by a certificate valid now. The library
        /// already looks for signer certificates, so the store name is not used.
        /// </summary>
        public static CheckSignBaseDto ConvertCheckSignResult(this ITxCrossCrypto crypto, IVerifyResult verifyResult, string storeName)
        {
            var now = DateTime.Now;
            var signers = verifyResult.Signers.Select(signer => ConvertSigner(signer, now)).ToList();
            return new CheckSignBaseDto
            {
                SgnsCount = signers.Count,
                IsSignOk = signers.Count > 0 && signers.All(signer => signer.SignOk),
                SgnsInfo = signers
            };
        }

        private static Sgns ConvertSigner(SignerVerifyInfo signer, DateTime now)
        {
            var certificate = signer.Certificate;
            var certValid = certificate != null && certificate.NotBefore <= now && now <= certificate.NotAfter;
            return new Sgns
            {
                SgnValid = signer.IsValidSign,
                CertValid = certValid,
                SignOk = signer.IsValidSign && certValid,
                SgnCn = certificate?.GetNameInfo(X509NameType.SimpleName, false),
                SgnDt = signer.SigningTime ?? default,
                SgnCertThumb = certificate?.Thumbprint,
                PublicKeyBodyInBase64 = certificate == null ? null : Convert.ToBase64String(certificate.RawData),
                ErrMsg = signer.ErrorMessage
                         ?? (certificate != null && !certValid ? "Сертификат подписанта вне срока действия" : null)
            };
        }
    }
}
