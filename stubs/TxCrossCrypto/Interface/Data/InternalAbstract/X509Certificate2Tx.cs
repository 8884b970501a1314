// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Implementation;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Interface.Data.InternalAbstract
{
    /// <summary>
    /// A certificate as the library hands it out; owns the .NET certificate it wraps.
    /// </summary>
    public class X509Certificate2Tx : IDisposable
    {
        public X509Certificate2Tx(X509Certificate2 certificate, ITokenInfo tokenInfo = null)
        {
            Certificate = certificate;
            TokenInfo = tokenInfo;
        }

        public X509Certificate2 Certificate { get; }

        /// <summary>
        /// The token that holds the certificate's key; null for the local storage.
        /// </summary>
        public ITokenInfo TokenInfo { get; }

        public byte[] RawData => Certificate.RawData;

        public DateTime NotAfter => Certificate.NotAfter;

        public DateTime NotBefore => Certificate.NotBefore;

        public string Thumbprint => Certificate.Thumbprint;

        public bool HasPrivateKey => Certificate.HasPrivateKey || TokenInfo != null;

        /// <summary>
        /// The hash algorithm of the certificate's signature algorithm.
        /// </summary>
        public HashAlgorithm HashAlgorithm => HashAlgorithmOids.FromSignatureOid(Certificate.SignatureAlgorithm.Value);

        public void Dispose() => Certificate.Dispose();
    }
}
