// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Security.Cryptography.X509Certificates;

namespace TxCrossCrypto.Interface.Data.CheckSignDto
{
    /// <summary>
    /// One signer's check: the signature value and the signer's certificate.
    /// </summary>
    public class SignerVerifyInfo
    {
        public bool IsValidSign { get; set; }

        /// <summary>
        /// The signer's certificate, null when neither the signature nor the caller gave it.
        /// </summary>
        public X509Certificate2 Certificate { get; set; }

        public DateTime? SigningTime { get; set; }

        public string ErrorMessage { get; set; }
    }
}
