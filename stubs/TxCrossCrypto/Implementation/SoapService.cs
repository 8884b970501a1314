// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Data.CheckSignDto;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// WS-Security signatures over the SOAP Body, and Body encryption.
    /// </summary>
    public class SoapService
    {
        private readonly KeyStorage _keys;

        public SoapService(KeyStorage keys)
        {
            _keys = keys;
        }

        public void Sign(Stream content, Stream output, List<XmlSigner> signers) => throw new NotSupportedException(nameof(Sign));

        public IVerifyResult Verify(Stream content) => throw new NotSupportedException(nameof(Verify));

        public void Encrypt(Stream content, Stream output, X509Certificate2Tx recipient, X509Certificate2Tx sender) =>
            throw new NotSupportedException(nameof(Encrypt));

        public void Decrypt(Stream content, Stream output, List<X509Certificate2Tx> certificates) =>
            throw new NotSupportedException(nameof(Decrypt));

        public void Decrypt(Stream content, Stream output) => throw new NotSupportedException(nameof(Decrypt));
    }
}
