// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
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

        /// <summary>
        /// Envelopes the content for every recipient, each by issuer and serial number.
        /// </summary>
        public void Encrypt(Stream content, Stream output, List<X509Certificate2Tx> recipients)
        {
            var envelope = new EnvelopedCms(new ContentInfo(TxCertStore.ReadAll(content)));
            envelope.Encrypt(new CmsRecipientCollection(SubjectIdentifierType.IssuerAndSerialNumber,
                                                        new X509Certificate2Collection(recipients.Select(r => r.Certificate).ToArray())));
            output.Write(envelope.Encode());
        }

        /// <summary>
        /// Opens the envelope with the key of the first recipient whose certificate and key the library holds.
        /// </summary>
        public void Decrypt(Stream encrypted, Stream output)
        {
            var envelope = new EnvelopedCms();
            envelope.Decode(TxCertStore.ReadAll(encrypted));
            var certificates = _keys.CertificatesWithKeysAndTokens();
            try
            {
                var (recipient, certificate) = envelope.RecipientInfos.Cast<RecipientInfo>()
                                                       .SelectMany(r => certificates.Where(c => r.RecipientIdentifier.MatchesCertificate(c.Certificate))
                                                                                    .Select(c => (r, c)))
                                                       .FirstOrDefault();
                if (recipient == null)
                    throw new CryptographicException("Не найден закрытый ключ ни одного из получателей зашифрованного сообщения!");
                using var key = _keys.GetPrivateKey(certificate);
                envelope.Decrypt(recipient, key);
            }
            finally
            {
                certificates.ForEach(c => c.Dispose());
            }
            output.Write(envelope.ContentInfo.Content);
        }
    }
}
