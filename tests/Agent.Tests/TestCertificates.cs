/*
 * Creates self-signed RSA certificates for tests and keeps them in a CurrentUser certificate store
 * for the lifetime of a disposable wrapper. The constructor adds the certificate as soon as the
 * object exists, and Dispose removes that certificate from the same store and then disposes it, so
 * each instance belongs in a using block. CreateRsa only builds a certificate, while InstallRsa
 * and Install wrap creation or a given certificate with installation.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Agent.Tests
{
    /// <summary>
    /// Certificates made for a test and put where the agent looks; removed on Dispose.
    /// </summary>
    public sealed class TestCertificates : IDisposable
    {
        private readonly X509Certificate2 _certificate;
        /// <summary>
        /// Kept so that Dispose opens the same store the constructor added to.
        /// </summary>
        private readonly string _storeName;

        private TestCertificates(X509Certificate2 certificate, string storeName)
        {
            _certificate = certificate;
            _storeName = storeName;
            using var store = new X509Store(storeName, StoreLocation.CurrentUser);
            // Add needs the store opened for writing; the using declaration closes it when the
            // constructor returns.
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
        }

        public X509Certificate2 Certificate => _certificate;

        public string Thumbprint => _certificate.Thumbprint;

        /// <summary>
        /// RawData is the DER-encoded certificate, so this string carries the public part only, not
        /// the private key.
        /// </summary>
        public string Base64 => Convert.ToBase64String(_certificate.RawData);

        /// <summary>
        /// A self-signed RSA certificate with its private key, in CurrentUser\{storeName}.
        /// </summary>
        public static TestCertificates InstallRsa(string subject = "CN=Agent Test", string storeName = "My",
                                                  DateTimeOffset? notBefore = null, DateTimeOffset? notAfter = null) =>
            new TestCertificates(CreateRsa(subject, notBefore, notAfter), storeName);

        /// <summary>
        /// The wrapper takes ownership of the passed certificate, because Dispose disposes it.
        /// </summary>
        public static TestCertificates Install(X509Certificate2 certificate, string storeName = "My") =>
            new TestCertificates(certificate, storeName);

        public static X509Certificate2 CreateRsa(string subject = "CN=Agent Test", DateTimeOffset? notBefore = null,
                                                 DateTimeOffset? notAfter = null)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest(subject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // With no dates given, the validity window runs from one day before now to one year
            // after, so a fresh certificate is already valid.
            using var certificate = request.CreateSelfSigned(notBefore ?? DateTimeOffset.Now.AddDays(-1),
                                                             notAfter ?? DateTimeOffset.Now.AddYears(1));
            // Exporting to PKCS#12 and loading it again gives a new certificate holding its own
            // private key, apart from the key and certificate disposed when this method returns.
            // The password is null, and Exportable lets the key be exported later.
            return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null,
                                                    X509KeyStorageFlags.Exportable);
        }

        public void Dispose()
        {
            using var store = new X509Store(_storeName, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            // Remove goes to the store named at construction, so a certificate added to another
            // store is not touched here.
            store.Remove(_certificate);
            _certificate.Dispose();
        }
    }
}
