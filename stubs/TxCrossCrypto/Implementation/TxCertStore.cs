// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// A certificate store of .NET's X509Store.
    /// </summary>
    public class TxCertStore : ITxCertStore
    {
        private readonly StoreLocation _location;
        private readonly KeyStorage _keys;

        public TxCertStore(StoreLocation location, string storeName, KeyStorage keys)
        {
            _location = location;
            _keys = keys;
            StoreName = string.IsNullOrEmpty(storeName) ? "My" : storeName;
        }

        public string StoreName { get; }

        public X509Certificate2Tx FindByThumb(string thumbprint, ICertificateTxValidator validator) =>
            Find(c => string.Equals(c.Thumbprint, Normalize(thumbprint), StringComparison.OrdinalIgnoreCase), validator,
                 $"с отпечатком [{thumbprint}]");

        public X509Certificate2Tx FindBySerialNumber(string serialNumber, ICertificateTxValidator validator) =>
            Find(c => string.Equals(c.SerialNumber, Normalize(serialNumber), StringComparison.OrdinalIgnoreCase), validator,
                 $"с серийным номером [{serialNumber}]");

        public X509Certificate2Tx FindBySubjectName(string subjectName, ICertificateTxValidator validator) =>
            Find(c => c.Subject.Contains(subjectName ?? "", StringComparison.OrdinalIgnoreCase)
                      || string.Equals(c.GetNameInfo(X509NameType.SimpleName, false), subjectName, StringComparison.OrdinalIgnoreCase),
                 validator, $"с именем субъекта [{subjectName}]");

        public X509Certificate2Tx FindIssuer(X509Certificate2Tx certificate)
        {
            foreach (var storeName in new[] { StoreName, "CA", "Root" }.Distinct())
            {
                var issuer = Load(storeName).FirstOrDefault(c => c.SubjectName.RawData.AsSpan()
                                                          .SequenceEqual(certificate.Certificate.IssuerName.RawData));
                if (issuer != null) return new X509Certificate2Tx(issuer);
            }
            return null;
        }

        public List<X509Certificate2Tx> GetAllCertificates(ICertificateTxValidator validator) =>
            WithTokens(c => true).Where(c => Keep(c, validator)).ToList();

        public void Add(X509Certificate2Tx certificate)
        {
            using var store = new X509Store(StoreName, _location);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate.Certificate);
        }

        public void AddCertificate(X509Certificate2Tx certificate) => Add(certificate);

        public List<RecipientInfoTx> GetRecipientInfo(Stream encryptedContent)
        {
            var envelope = new EnvelopedCms();
            envelope.Decode(ReadAll(encryptedContent));
            return envelope.RecipientInfos.Cast<RecipientInfo>()
                           .Select(r => r.RecipientIdentifier.Value)
                           .OfType<System.Security.Cryptography.Xml.X509IssuerSerial>()
                           .Select(r => new RecipientInfoTx { Issuer = r.IssuerName, SerialNumber = r.SerialNumber })
                           .ToList();
        }

        public List<X509Certificate2Tx> GetCertsInfoFromSign(Stream signedContent)
        {
            var signedCms = new SignedCms();
            signedCms.Decode(ReadAll(signedContent));
            return signedCms.SignerInfos.Cast<SignerInfo>()
                            .Where(s => s.Certificate != null)
                            .Select(s => new X509Certificate2Tx(s.Certificate))
                            .ToList();
        }

        public string GetPrivateKeyStoreName(X509Certificate2Tx certificate) => _keys.GetStorageName(certificate);

        internal static byte[] ReadAll(Stream stream)
        {
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }

        private X509Certificate2Tx Find(Func<X509Certificate2, bool> match, ICertificateTxValidator validator, string what)
        {
            var found = WithTokens(match);
            var valid = found.FirstOrDefault(c => Keep(c, validator));
            found.Where(c => c != valid).ToList().ForEach(c => c.Dispose());
            return valid ?? throw new CryptographicException(
                $"Не найден действительный сертификат {what} в хранилище [{_location}\\{StoreName}]");
        }

        /// <summary>
        /// The store's certificates that match, then for the store "My" those on the tokens.
        /// </summary>
        private List<X509Certificate2Tx> WithTokens(Func<X509Certificate2, bool> match) =>
            Load(StoreName).Where(match).Select(c => new X509Certificate2Tx(c))
                           .Concat(StoreName == "My" ? _keys.FindOnTokens(match) : new()).ToList();

        private static bool Keep(X509Certificate2Tx certificate, ICertificateTxValidator validator) =>
            validator == null || validator.IsValid(certificate);

        private static string Normalize(string value) =>
            new string((value ?? "").Where(char.IsLetterOrDigit).ToArray());

        private List<X509Certificate2> Load(string storeName)
        {
            try
            {
                using var store = new X509Store(storeName, _location);
                store.Open(OpenFlags.ReadOnly | OpenFlags.OpenExistingOnly);
                return store.Certificates.ToList();
            }
            catch (CryptographicException)
            {
                return new List<X509Certificate2>();
            }
        }
    }
}
