using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Implementation;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TA.TxCrossCrypto.Integration.Model
{
    /// <summary>
    /// Applies the request's checks to a certificate.
    /// </summary>
    public class CertificateTxValidator : ICertificateTxValidator
    {
        private readonly AdditionalCertParams _params;
        private readonly DateTime? _notExpiredAt;
        private readonly bool _onlyWithPrivateKey;

        /// <param name="certParams">The checks; null checks nothing.</param>
        /// <param name="onlyWithPrivateKey">Only certificates with a private key pass.</param>
        /// <param name="notExpiredAt">Only certificates that have not expired at that date pass.</param>
        public CertificateTxValidator(AdditionalCertParams certParams, bool onlyWithPrivateKey = false, DateTime? notExpiredAt = null)
        {
            _params = certParams;
            _onlyWithPrivateKey = onlyWithPrivateKey;
            _notExpiredAt = notExpiredAt;
        }

        public bool IsValid(X509Certificate2Tx certificate)
        {
            if (_onlyWithPrivateKey && !certificate.HasPrivateKey) return false;
            if (_notExpiredAt.HasValue && certificate.NotAfter < _notExpiredAt.Value) return false;
            if (_params == null) return true;
            if (_params.GostOnly && !HashAlgorithmOids.IsGost(certificate.HashAlgorithm)) return false;
            var now = DateTime.Now;
            if (_params.CheckTimeValidity && (now < certificate.NotBefore || now > certificate.NotAfter)) return false;
            if (!_params.CheckChain && !_params.CheckCrl) return true;

            using var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = _params.CheckCrl ? X509RevocationMode.Online : X509RevocationMode.NoCheck;
            chain.ChainPolicy.VerificationFlags = _params.CheckChain ? X509VerificationFlags.NoFlag : X509VerificationFlags.AllFlags;
            if (!_params.CheckTimeValidity) chain.ChainPolicy.VerificationFlags |= X509VerificationFlags.IgnoreNotTimeValid;
            try
            {
                return chain.Build(certificate.Certificate);
            }
            catch (CryptographicException)
            {
                // the platform cannot read the key (GOST on OpenSSL), so no chain can be built
                return false;
            }
        }
    }
}
