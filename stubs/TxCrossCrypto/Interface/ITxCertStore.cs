// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Collections.Generic;
using System.IO;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Interface
{
    /// <summary>
    /// One certificate store (by location and name).
    /// </summary>
    public interface ITxCertStore
    {
        string StoreName { get; }

        /// <summary>
        /// The valid certificate with that thumbprint; throws when there is none.
        /// </summary>
        X509Certificate2Tx FindByThumb(string thumbprint, ICertificateTxValidator validator);

        X509Certificate2Tx FindBySerialNumber(string serialNumber, ICertificateTxValidator validator);

        X509Certificate2Tx FindBySubjectName(string subjectName, ICertificateTxValidator validator);

        /// <summary>
        /// The certificate of the given issuer name, or null.
        /// </summary>
        X509Certificate2Tx FindIssuer(X509Certificate2Tx certificate);

        List<X509Certificate2Tx> GetAllCertificates(ICertificateTxValidator validator);

        void Add(X509Certificate2Tx certificate);

        void AddCertificate(X509Certificate2Tx certificate);

        List<RecipientInfoTx> GetRecipientInfo(Stream encryptedContent);

        List<X509Certificate2Tx> GetCertsInfoFromSign(Stream signedContent);

        /// <summary>
        /// The name of the key storage that holds the certificate's private key.
        /// </summary>
        string GetPrivateKeyStoreName(X509Certificate2Tx certificate);
    }
}
