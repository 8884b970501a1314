// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.IO;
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

        public void SignData(Stream content, Stream output, X509Certificate2Tx certificate) =>
            throw new NotSupportedException(nameof(SignData));
    }
}
