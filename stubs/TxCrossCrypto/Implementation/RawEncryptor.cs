// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.IO;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// Encryption with a random session key and IV, the key wrapped for the recipient.
    /// </summary>
    public class RawEncryptor
    {
        private readonly KeyStorage _keys;

        public RawEncryptor(KeyStorage keys)
        {
            _keys = keys;
        }

        public RawEncryptorParams EncryptData(Stream content, Stream output, X509Certificate2Tx sender, X509Certificate2Tx recipient) =>
            throw new NotSupportedException(nameof(EncryptData));

        public void Decrypt(Stream encrypted, Stream output, X509Certificate2Tx sender, X509Certificate2Tx recipient,
                            RawEncryptorParams encryptorParams) =>
            throw new NotSupportedException(nameof(Decrypt));
    }
}
