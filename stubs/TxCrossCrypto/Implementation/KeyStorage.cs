// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TA.TxCrossCrypto.Interfaces;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// Where private keys are found: the .NET certificate stores, and the containers and tokens
    /// under the root folder.
    /// </summary>
    public class KeyStorage
    {
        public KeyStorage(string root, ICrossCryptoCallback callback)
        {
            Root = root;
            Callback = callback;
        }

        public string Root { get; }

        public ICrossCryptoCallback Callback { get; }

        /// <summary>
        /// The local storage: the root folder.
        /// </summary>
        public StorageFolder Local => new StorageFolder(Root, null);

        /// <summary>
        /// The local storage, then the tokens by slot.
        /// </summary>
        public List<StorageFolder> Storages()
        {
            var folders = Directory.Exists(Root) ? Directory.GetDirectories(Root) : Array.Empty<string>();
            var tokens = folders.Select(StorageFolder.FromTokenFolder).Where(t => t != null).OrderBy(t => t.TokenInfo.SlotId);
            return new[] { Local }.Concat(tokens).ToList();
        }

        public StorageFolder FindStorage(string name) =>
            string.IsNullOrEmpty(name)
                ? Local
                : Storages().FirstOrDefault(s => s.Name == name) ?? throw new CryptographicException($"Не найдено хранилище [{name}]");

        public StorageFolder FindToken(ITokenInfo tokenInfo) =>
            Storages().FirstOrDefault(s => s.TokenInfo != null && s.TokenInfo.SlotId == tokenInfo.SlotId
                                                                && s.TokenInfo.TokenType == tokenInfo.TokenType)
            ?? throw new CryptographicException($"Не найден токен в слоте [{tokenInfo.SlotId}] с типом [{tokenInfo.TokenType}]");

        /// <summary>
        /// The container of that name in any storage.
        /// </summary>
        public KeyContainer FindContainer(string name) =>
            Storages().SelectMany(s => s.Containers()).FirstOrDefault(c => c.Name == name)
            ?? throw new CryptographicException($"Не найден контейнер [{name}]");

        /// <summary>
        /// The certificates installed on the tokens that match, each with its token.
        /// </summary>
        public List<X509Certificate2Tx> FindOnTokens(Func<X509Certificate2, bool> match)
        {
            var result = new List<X509Certificate2Tx>();
            foreach (var token in Storages().Where(s => s.TokenInfo != null))
            foreach (var container in token.Containers().Where(c => c.Certificate != null))
            {
                var certificate = X509CertificateLoader.LoadCertificate(container.Certificate);
                if (match(certificate)) result.Add(new X509Certificate2Tx(certificate, token.TokenInfo));
                else certificate.Dispose();
            }
            return result;
        }

        /// <summary>
        /// The certificate's private key: from the token container it is installed in (after the
        /// PIN), from the certificate itself, or from the personal store copy of it; throws when the
        /// library holds none for it.
        /// </summary>
        public RSA GetPrivateKey(X509Certificate2Tx certificate)
        {
            if (certificate.TokenInfo != null)
            {
                var token = FindToken(certificate.TokenInfo);
                var container = token.Containers().FirstOrDefault(c => c.Thumbprint == certificate.Thumbprint)
                                ?? throw new CryptographicException(
                                    $"На токене [{token.VolumeLabel}] нет ключа сертификата [{certificate.Thumbprint}]");
                token.Unlock(Callback);
                return container.OpenKey(null);
            }
            var key = certificate.Certificate.GetRSAPrivateKey();
            if (key != null) return key;
            foreach (var stored in CertificatesWithKeys())
            {
                if (key == null && stored.Thumbprint == certificate.Thumbprint) key = stored.GetRSAPrivateKey();
                stored.Dispose();
            }
            return key ?? throw new CryptographicException($"Не найден закрытый ключ сертификата [{certificate.Thumbprint}]");
        }

        /// <summary>
        /// The name of the key storage that holds the certificate's private key: its token, or
        /// the local storage for a key installed in the personal store.
        /// </summary>
        public string GetStorageName(X509Certificate2Tx certificate)
        {
            if (certificate.TokenInfo != null) return FindToken(certificate.TokenInfo).Name;
            using var key = GetPrivateKey(certificate);
            return Local.Name;
        }

        /// <summary>
        /// Every certificate whose private key the library holds: those of the personal stores, then those on the tokens.
        /// </summary>
        public List<X509Certificate2Tx> CertificatesWithKeysAndTokens() =>
            CertificatesWithKeys().Select(c => new X509Certificate2Tx(c)).Concat(FindOnTokens(_ => true)).ToList();

        /// <summary>
        /// Every certificate of the user's and the machine's personal stores that has a private key.
        /// </summary>
        public List<X509Certificate2> CertificatesWithKeys()
        {
            var result = new List<X509Certificate2>();
            foreach (var location in new[] { StoreLocation.CurrentUser, StoreLocation.LocalMachine })
            {
                try
                {
                    using var store = new X509Store(StoreName.My, location);
                    store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                    foreach (var certificate in store.Certificates)
                    {
                        if (certificate.HasPrivateKey) result.Add(certificate);
                        else certificate.Dispose();
                    }
                }
                catch (CryptographicException)
                {
                    // a store that does not exist holds no keys
                }
            }
            return result;
        }
    }
}
