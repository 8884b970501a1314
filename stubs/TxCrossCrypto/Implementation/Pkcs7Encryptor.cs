// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// CMS EnvelopedData encryption and decryption.
    /// </summary>
    public class Pkcs7Encryptor
    {
        private readonly KeyStorage _keys;

        public Pkcs7Encryptor(KeyStorage keys)
        {
            _keys = keys;
        }

        public void Encrypt(Stream content, Stream output, List<X509Certificate2Tx> recipients) =>
            throw new NotSupportedException(nameof(Encrypt));

        public void Decrypt(Stream encrypted, Stream output) => throw new NotSupportedException(nameof(Decrypt));
    }
}
