// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.IO;
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// Signature of data without the signer's certificate inside.
    /// </summary>
    public class RawSigner
    {
        private readonly KeyStorage _keys;

        public RawSigner(KeyStorage keys)
        {
            _keys = keys;
        }

        /// <summary>
        /// A detached CMS signature that carries no certificate; it is checked against the
        /// signer's certificate given separately.
        /// </summary>
        public void SignData(Stream content, Stream output, X509Certificate2Tx certificate)
        {
            using var key = _keys.GetPrivateKey(certificate);
            output.Write(Pkcs7Signer.SignCms(TxCertStore.ReadAll(content), certificate, key, true, X509IncludeOption.None));
        }
    }
}
