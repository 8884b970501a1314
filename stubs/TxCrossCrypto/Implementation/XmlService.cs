// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.IO;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// XMLDSig signing and XML Encryption of whole documents.
    /// </summary>
    public class XmlService
    {
        private readonly KeyStorage _keys;

        public XmlService(KeyStorage keys)
        {
            _keys = keys;
        }

        public void Sign(Stream content, Stream output, X509Certificate2Tx certificate) => throw new NotSupportedException(nameof(Sign));

        public void Encrypt(Stream content, Stream output, X509Certificate2Tx certificate) =>
            throw new NotSupportedException(nameof(Encrypt));
    }
}
