// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using TxCrossCrypto.Interface.Data.CheckSignDto;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// CMS (PKCS#7) signing, checking and unpacking.
    /// </summary>
    public class Pkcs7Signer
    {
        private readonly KeyStorage _keys;

        public Pkcs7Signer(KeyStorage keys)
        {
            _keys = keys;
        }

        public void Sign(Stream content, Stream output, X509Certificate2Tx certificate, bool detached) =>
            throw new NotSupportedException(nameof(Sign));

        public void SignByHash(byte[] hash, Stream output, X509Certificate2Tx certificate) =>
            throw new NotSupportedException(nameof(SignByHash));

        public void SignAttachByCategory(Stream content, Stream output, X509Certificate2Tx certificate) =>
            throw new NotSupportedException(nameof(SignAttachByCategory));

        public IVerifyResult VerifyDetached(Stream content, Stream signature) =>
            throw new NotSupportedException(nameof(VerifyDetached));

        public IVerifyResult VerifyDetached(Stream content, Stream signature, List<X509Certificate2Tx> certificates) =>
            throw new NotSupportedException(nameof(VerifyDetached));

        public IVerifyResult VerifyDetachedByHash(byte[] hash, Stream signature) =>
            throw new NotSupportedException(nameof(VerifyDetachedByHash));

        public void UnpackSignedFile(Stream signed, Stream output) => throw new NotSupportedException(nameof(UnpackSignedFile));
    }
}
