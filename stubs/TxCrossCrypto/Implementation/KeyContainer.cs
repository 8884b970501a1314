// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.IO;
using System.Security.Cryptography;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// A key container: a PEM file "&lt;name&gt;.pem" of its storage folder with an RSA private key
    /// (PKCS#8, encrypted when the container has a password) and, once installed, its certificate.
    /// </summary>
    public class KeyContainer
    {
        public const string Extension = ".pem";
        private const string KeyLabel = "PRIVATE KEY";
        private const string EncryptedKeyLabel = "ENCRYPTED PRIVATE KEY";
        private const string CertificateLabel = "CERTIFICATE";

        private string _keyLabel;
        private byte[] _key;
        private byte[] _certificate;

        private KeyContainer(StorageFolder storage, string name)
        {
            Storage = storage;
            Name = name;
        }

        public StorageFolder Storage { get; }

        public string Name { get; }

        public string FilePath => Path.Combine(Storage.Path, Name + Extension);

        /// <summary>
        /// The installed certificate (DER); null before the install.
        /// </summary>
        public byte[] Certificate => _certificate;

        /// <summary>
        /// The installed certificate's thumbprint; null before the install.
        /// </summary>
        public string Thumbprint => _certificate == null ? null : Convert.ToHexString(SHA1.HashData(_certificate));

        /// <summary>
        /// A new container in the storage holding the key, encrypted with the password when one is given.
        /// </summary>
        public static KeyContainer Create(StorageFolder storage, string name, RSA key, string password)
        {
            var container = new KeyContainer(storage, name);
            if (string.IsNullOrEmpty(password))
            {
                container._keyLabel = KeyLabel;
                container._key = key.ExportPkcs8PrivateKey();
            }
            else
            {
                container._keyLabel = EncryptedKeyLabel;
                container._key = key.ExportEncryptedPkcs8PrivateKey(password,
                    new PbeParameters(PbeEncryptionAlgorithm.Aes256Cbc, HashAlgorithmName.SHA256, 100_000));
            }
            container.Save();
            return container;
        }

        public static KeyContainer Load(StorageFolder storage, string filePath)
        {
            var container = new KeyContainer(storage, Path.GetFileNameWithoutExtension(filePath));
            var text = File.ReadAllText(filePath);
            var offset = 0;
            while (PemEncoding.TryFind(text.AsSpan(offset), out var fields))
            {
                var label = text.Substring(offset + fields.Label.Start.Value, fields.Label.End.Value - fields.Label.Start.Value);
                var data = Convert.FromBase64String(text.Substring(offset + fields.Base64Data.Start.Value,
                    fields.Base64Data.End.Value - fields.Base64Data.Start.Value));
                if (label == CertificateLabel) container._certificate = data;
                else
                {
                    container._keyLabel = label;
                    container._key = data;
                }
                offset += fields.Location.End.Value;
            }
            return container;
        }

        /// <summary>
        /// The container's private key; throws on a wrong password.
        /// </summary>
        public RSA OpenKey(string password)
        {
            var key = RSA.Create();
            try
            {
                if (_keyLabel == EncryptedKeyLabel) key.ImportEncryptedPkcs8PrivateKey(password ?? "", _key, out _);
                else key.ImportPkcs8PrivateKey(_key, out _);
                return key;
            }
            catch (CryptographicException e)
            {
                key.Dispose();
                throw new CryptographicException($"Неверный пароль контейнера [{Name}]", e);
            }
        }

        /// <summary>
        /// Binds the certificate (DER) to the container; null removes it.
        /// </summary>
        public void Bind(byte[] certificate)
        {
            _certificate = certificate;
            Save();
        }

        /// <summary>
        /// A copy under another name in the target storage, its key re-encrypted with the new password.
        /// </summary>
        public KeyContainer CopyTo(StorageFolder target, string name, string password, string newPassword)
        {
            using var key = OpenKey(password);
            var copy = Create(target, name, key, newPassword);
            if (_certificate != null) copy.Bind(_certificate);
            return copy;
        }

        public void Delete() => File.Delete(FilePath);

        private void Save()
        {
            Directory.CreateDirectory(Storage.Path);
            var text = PemEncoding.WriteString(_keyLabel, _key) + "\n";
            if (_certificate != null) text += PemEncoding.WriteString(CertificateLabel, _certificate) + "\n";
            File.WriteAllText(FilePath, text);
        }
    }
}
