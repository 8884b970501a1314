// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;
using TxCrossCrypto.Interface.Data.ReenroleManager;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// Key containers, storages and tokens as files under the root folder.
    /// </summary>
    public class TxReenroleManager
    {
        private readonly KeyStorage _keys;

        public TxReenroleManager(KeyStorage keys)
        {
            _keys = keys;
        }

        /// <summary>
        /// A PKCS#10 request signed by a new RSA key, kept in a new container of the named storage
        /// (the local one when none is named).
        /// </summary>
        public ICertRequestResult CreateCertificateRequest(CertRequestParams requestParams) =>
            CreateRequest(_keys.FindStorage(requestParams.StorageName), requestParams.DN, requestParams.EKU,
                          requestParams.AltNames, requestParams.Password);

        public IShortCertRequestResult CreateCertificateRequest(TokenCertRequestParams requestParams) =>
            CreateRequest(_keys.FindToken(requestParams.TokenInfo), requestParams.DN, requestParams.EKU,
                          requestParams.AltNames, null);

        /// <summary>
        /// Binds the certificate to its container's key: on a token the certificate stays there,
        /// otherwise it goes with the key into the personal store.
        /// </summary>
        public void InstallCertificate(InstallCertificateParams installParams)
        {
            var container = installParams.TokenInfo == null
                ? _keys.FindContainer(installParams.ContainerName)
                : _keys.FindToken(installParams.TokenInfo).FindContainer(installParams.ContainerName);
            var storage = container.Storage;
            storage.Unlock(_keys.Callback);
            var certificate = installParams.Certificate.Certificate;
            using var key = container.OpenKey(installParams.Password);
            using var publicKey = certificate.GetRSAPublicKey();
            if (publicKey == null || !publicKey.ExportSubjectPublicKeyInfo().AsSpan().SequenceEqual(key.ExportSubjectPublicKeyInfo()))
                throw new CryptographicException(
                    $"Сертификат [{certificate.Thumbprint}] не соответствует ключу контейнера [{container.Name}]");
            container.Bind(certificate.RawData);
            if (storage.TokenInfo != null)
            {
                if (!installParams.RemoveOtherFromToken) return;
                foreach (var other in storage.Containers().Where(c => c.Name != container.Name && c.Certificate != null))
                    other.Bind(null);
                return;
            }
            using var withKey = certificate.CopyWithPrivateKey(key);
            using var store = new X509Store(StoreName.My, installParams.StoreLocation);
            store.Open(OpenFlags.ReadWrite);
            store.Add(withKey);
        }

        /// <summary>
        /// A copy of the container, with the same password, under a new name; returns that name.
        /// </summary>
        public string CreateContainerDublicate(CreateContainerDublicateParams duplicateParams)
        {
            var container = _keys.FindContainer(duplicateParams.ContainerName);
            return container.CopyTo(container.Storage, NewContainerName(), duplicateParams.Password, duplicateParams.Password).Name;
        }

        /// <summary>
        /// BackupCount copies "&lt;name&gt;.backup&lt;i&gt;" of the container, opened with the sender's
        /// password and kept under the responder's, in the storage StorageName names or else beside
        /// the container.
        /// </summary>
        public void BackupKey(BackupKeyParams backupParams)
        {
            var container = _keys.FindContainer(backupParams.ContainerName);
            var target = _keys.Storages().FirstOrDefault(s => s.Name == backupParams.StorageName) ?? container.Storage;
            container.Storage.Unlock(_keys.Callback);
            if (target != container.Storage) target.Unlock(_keys.Callback);
            for (var i = 1; i <= backupParams.BackupCount; i++)
                container.CopyTo(target, $"{container.Name}.backup{i}", backupParams.SenderPassword, backupParams.ResponderPassword);
        }

        public void DeleteContainerFromCsp(CspType cspType, string containerName)
        {
            var container = _keys.FindContainer(containerName);
            container.Storage.Unlock(_keys.Callback);
            container.Delete();
        }

        /// <summary>
        /// The local storage (its folder made when missing) and the tokens.
        /// </summary>
        public List<StorageInfoTx> GetStoragesInfo(CspType cspType)
        {
            Directory.CreateDirectory(_keys.Root);
            return _keys.Storages().Select(s => s.Describe()).ToList();
        }

        /// <summary>
        /// The certificate installed on the token; null when there is none.
        /// </summary>
        public X509Certificate2Tx FindExistingCertificateInToken(ITokenInfo tokenInfo)
        {
            var token = _keys.FindToken(tokenInfo);
            var installed = token.Containers().FirstOrDefault(c => c.Certificate != null);
            return installed == null
                ? null
                : new X509Certificate2Tx(X509CertificateLoader.LoadCertificate(installed.Certificate), token.TokenInfo);
        }

        private CertRequestResult CreateRequest(StorageFolder storage, string dn, string eku, List<SubjectAltName> altNames,
                                                string password)
        {
            if (string.IsNullOrEmpty(dn)) throw new ArgumentException("Передано пустое описание DN запроса!");
            storage.Unlock(_keys.Callback);
            using var key = RSA.Create(2048);
            var request = new CertificateRequest(new X500DistinguishedName(dn), key, HashAlgorithmName.SHA256,
                                                 RSASignaturePadding.Pkcs1);
            var usages = new OidCollection();
            foreach (var oid in (eku ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                usages.Add(new Oid(oid));
            if (usages.Count > 0) request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(usages, false));
            if (altNames?.Count > 0) request.CertificateExtensions.Add(BuildAltNames(altNames));
            var bdRequest = request.CreateSigningRequest();
            var container = KeyContainer.Create(storage, NewContainerName(), key, password);
            return new CertRequestResult
            {
                ContainerName = container.Name,
                BdRequest = bdRequest,
                StorageName = storage.Name,
                VolumeLabel = storage.VolumeLabel,
                StorageType = storage.Type
            };
        }

        private static X509Extension BuildAltNames(List<SubjectAltName> altNames)
        {
            var builder = new SubjectAlternativeNameBuilder();
            foreach (var altName in altNames)
            {
                switch (altName.Name?.ToLowerInvariant())
                {
                    case "email": builder.AddEmailAddress(altName.Value); break;
                    case "dns": builder.AddDnsName(altName.Value); break;
                    case "upn": builder.AddUserPrincipalName(altName.Value); break;
                    case "uri": builder.AddUri(new Uri(altName.Value)); break;
                    case "ip": builder.AddIpAddress(IPAddress.Parse(altName.Value)); break;
                    default: throw new ArgumentException($"Неизвестный вид альтернативного имени [{altName.Name}]");
                }
            }
            return builder.Build();
        }

        private static string NewContainerName() => Guid.NewGuid().ToString();
    }
}
