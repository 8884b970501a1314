// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// Encryption with a random session key and IV, the key wrapped for the recipient: AES-GCM with the
    /// tag after the ciphertext, so a wrong key or IV fails; the key wrapped by RSA-OAEP (SHA-256).
    /// </summary>
    public class RawEncryptor
    {
        private const int TagSize = 16;

        private readonly KeyStorage _keys;

        public RawEncryptor(KeyStorage keys)
        {
            _keys = keys;
        }

        public RawEncryptorParams EncryptData(Stream content, Stream output, X509Certificate2Tx sender, X509Certificate2Tx recipient)
        {
            var plain = TxCertStore.ReadAll(content);
            var sessionKey = RandomNumberGenerator.GetBytes(32);
            var iv = RandomNumberGenerator.GetBytes(AesGcm.NonceByteSizes.MaxSize);
            var encrypted = new byte[plain.Length + TagSize];
            using (var aes = new AesGcm(sessionKey, TagSize))
                aes.Encrypt(iv, plain, encrypted.AsSpan(0, plain.Length), encrypted.AsSpan(plain.Length));
            output.Write(encrypted);

            using var publicKey = recipient.Certificate.GetRSAPublicKey()
                                  ?? throw new CryptographicException($"Сертификат получателя [{recipient.Thumbprint}] не содержит ключа RSA");
            return new RawEncryptorParams
            {
                SessionKey = publicKey.Encrypt(sessionKey, RSAEncryptionPadding.OaepSHA256),
                InitializeVector = iv
            };
        }

        public void Decrypt(Stream encrypted, Stream output, X509Certificate2Tx sender, X509Certificate2Tx recipient,
                            RawEncryptorParams encryptorParams)
        {
            var data = TxCertStore.ReadAll(encrypted);
            using var privateKey = _keys.GetPrivateKey(recipient);
            var sessionKey = privateKey.Decrypt(encryptorParams.SessionKey, RSAEncryptionPadding.OaepSHA256);
            var plain = new byte[data.Length - TagSize];
            using (var aes = new AesGcm(sessionKey, TagSize))
                aes.Decrypt(encryptorParams.InitializeVector, data.AsSpan(0, plain.Length), data.AsSpan(plain.Length), plain);
            output.Write(plain);
        }
    }
}
