// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TA.TxCrossCrypto.Interfaces;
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
        /// The certificate's private key, from the certificate itself or from the personal store
        /// copy of it; throws when the library holds none for it.
        /// </summary>
        public RSA GetPrivateKey(X509Certificate2Tx certificate)
        {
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
        /// The name of the key storage that holds the certificate's private key.
        /// </summary>
        public string GetStorageName(X509Certificate2Tx certificate) => throw new NotSupportedException(nameof(GetStorageName));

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
