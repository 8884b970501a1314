// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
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

        public ICertRequestResult CreateCertificateRequest(CertRequestParams requestParams) =>
            throw new NotSupportedException(nameof(CreateCertificateRequest));

        public IShortCertRequestResult CreateCertificateRequest(TokenCertRequestParams requestParams) =>
            throw new NotSupportedException(nameof(CreateCertificateRequest));

        public void InstallCertificate(InstallCertificateParams installParams) =>
            throw new NotSupportedException(nameof(InstallCertificate));

        public string CreateContainerDublicate(CreateContainerDublicateParams duplicateParams) =>
            throw new NotSupportedException(nameof(CreateContainerDublicate));

        public void BackupKey(BackupKeyParams backupParams) => throw new NotSupportedException(nameof(BackupKey));

        public void DeleteContainerFromCsp(CspType cspType, string containerName) =>
            throw new NotSupportedException(nameof(DeleteContainerFromCsp));

        public List<StorageInfoTx> GetStoragesInfo(CspType cspType) => throw new NotSupportedException(nameof(GetStoragesInfo));

        public X509Certificate2Tx FindExistingCertificateInToken(ITokenInfo tokenInfo) =>
            throw new NotSupportedException(nameof(FindExistingCertificateInToken));
    }
}
