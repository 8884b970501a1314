/*
 * Turns certificates found through the crypto library into the processor's reply DTOs. Both
 * converters read names through ReadNames, which keys attribute values by OID, and then pick
 * fields with the OID constants; an attribute that is absent comes out null.
 * ConvertIStoredCertToOutputDto also asks the store for each certificate's issuer.
 * ConvertCertsToLoadAllCertFormat adds token details through ConvertTokenInfo.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Processor.Interfaces.DTO.CertOperation.Common;
using Processor.Interfaces.DTO.CertOperation.LoadAllCerts;
using Processor.Interfaces.DTO.Storage.Common;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TA.TxCrossCrypto.Integration.Extensions
{
    /// <summary>
    /// Certificates as the reply DTOs describe them.
    /// </summary>
    public static class CertConvertExtensions
    {
        /// <summary>
        /// OIDs of name attributes, matched against the keys that ReadNames produces.
        /// </summary>
        private const string CommonName = "2.5.4.3";
        private const string SurName = "2.5.4.4";
        private const string Country = "2.5.4.6";
        private const string Locality = "2.5.4.7";
        private const string State = "2.5.4.8";
        private const string Street = "2.5.4.9";
        private const string Organization = "2.5.4.10";
        private const string OrganizationalUnit = "2.5.4.11";
        private const string Title = "2.5.4.12";
        private const string GivenName = "2.5.4.42";
        private const string Email = "1.2.840.113549.1.9.1";
        private const string Inn = "1.2.643.100.4";
        private const string InnFl = "1.2.643.3.131.1.1";
        private const string Ogrn = "1.2.643.100.1";
        private const string Snils = "1.2.643.100.3";
        /// <summary>
        /// Day, month, four-digit year and 24-hour time, formatted with the invariant culture so
        /// the result does not depend on the machine's locale.
        /// </summary>
        private const string DateFormat = "dd.MM.yyyy HH:mm:ss";

        /// <summary>
        /// The certificates with their subject fields and, when the issuer is in a store, the issuer's.
        /// </summary>
        public static StoredCertInfos ConvertIStoredCertToOutputDto(List<X509Certificate2Tx> certificates, ITxCertStore store)
        {
            var result = new StoredCertInfos();
            foreach (var certificate in certificates)
            {
                var cert = certificate.Certificate;
                // Read once per certificate and shared by all the subject fields below.
                var subject = ReadNames(cert.SubjectName);
                // NotBefore and NotAfter are local times. DateTimeOffset takes the local offset,
                // so the Unix milliseconds mark the same instant as in UTC. StoreName lists only
                // the store passed in.
                var desc = new CertDesc
                {
                    Cn = subject.GetValueOrDefault(CommonName),
                    O = subject.GetValueOrDefault(Organization),
                    Ou = subject.GetValueOrDefault(OrganizationalUnit),
                    Title = subject.GetValueOrDefault(Title),
                    SurName = subject.GetValueOrDefault(SurName),
                    GivenName = subject.GetValueOrDefault(GivenName),
                    Country = subject.GetValueOrDefault(Country),
                    State = subject.GetValueOrDefault(State),
                    Locality = subject.GetValueOrDefault(Locality),
                    Street = subject.GetValueOrDefault(Street),
                    Email = subject.GetValueOrDefault(Email),
                    Inn = subject.GetValueOrDefault(Inn),
                    InnFl = subject.GetValueOrDefault(InnFl),
                    Ogrn = subject.GetValueOrDefault(Ogrn),
                    Snils = subject.GetValueOrDefault(Snils),
                    SerialNumber = cert.SerialNumber,
                    Thumb = cert.Thumbprint,
                    Issuer = cert.Issuer,
                    NotBefore = new DateTimeOffset(cert.NotBefore).ToUnixTimeMilliseconds(),
                    NotAfter = new DateTimeOffset(cert.NotAfter).ToUnixTimeMilliseconds(),
                    Eku = ReadEku(cert),
                    PublicKeyBodyInBase64 = Convert.ToBase64String(cert.GetPublicKey()),
                    PublicKeyOid = cert.GetKeyAlgorithm(),
                    StoreName = new List<string> { store.StoreName }
                };
                // The issuer the store finds is disposed right after its thumbprint, serial number
                // and common name are copied. When no issuer is found, the Root fields stay unset.
                using (var issuer = store.FindIssuer(certificate))
                {
                    if (issuer != null)
                    {
                        desc.RootThumb = issuer.Thumbprint;
                        desc.RootSerialNumber = issuer.Certificate.SerialNumber;
                        desc.RootCn = ReadNames(issuer.Certificate.SubjectName).GetValueOrDefault(CommonName);
                    }
                }
                // Certificates are added in input order, so an empty list gives an empty result.
                result.Certificates.Add(desc);
            }
            return result;
        }

        public static List<CertDescription> ConvertCertsToLoadAllCertFormat(List<X509Certificate2Tx> certificates) =>
            certificates.Select(certificate =>
            {
                var cert = certificate.Certificate;
                var subject = ReadNames(cert.SubjectName);
                // When present, the authority key identifier is written as uppercase hex, so bytes
                // 0A FF give 0AFF. Without the extension the field is null.
                var keyId = cert.Extensions.OfType<X509AuthorityKeyIdentifierExtension>().FirstOrDefault()?.KeyIdentifier;
                // Unlike the stored format, dates here are local-time strings in DateFormat. The
                // issuer's common name comes from the certificate's own issuer name, with no store
                // lookup.
                return new CertDescription
                {
                    Org = subject.GetValueOrDefault(Organization),
                    Cn = subject.GetValueOrDefault(CommonName),
                    CnIssuer = ReadNames(cert.IssuerName).GetValueOrDefault(CommonName),
                    Sn = subject.GetValueOrDefault(SurName),
                    Gn = subject.GetValueOrDefault(GivenName),
                    Inn = subject.GetValueOrDefault(Inn),
                    Snils = subject.GetValueOrDefault(Snils),
                    AuthorityKeyIdentifier = keyId.HasValue ? Convert.ToHexString(keyId.Value.Span) : null,
                    Thumb = cert.Thumbprint,
                    SerialNumber = cert.SerialNumber,
                    Subject = cert.Subject,
                    DtNotBefore = cert.NotBefore.ToString(DateFormat, CultureInfo.InvariantCulture),
                    DtNotAfter = cert.NotAfter.ToString(DateFormat, CultureInfo.InvariantCulture),
                    TokenInfo = ConvertTokenInfo(certificate.TokenInfo)
                };
            }).ToList();

        /// <summary>
        /// Null token info gives null; otherwise only the slot and the token type are copied.
        /// </summary>
        public static TokenInfo ConvertTokenInfo(ITokenInfo tokenInfo) =>
            tokenInfo == null ? null : new TokenInfo { SlotId = tokenInfo.SlotId, TokenType = tokenInfo.TokenType };

        /// <summary>
        /// The first value of each attribute of the name, by OID.
        /// </summary>
        private static Dictionary<string, string> ReadNames(X500DistinguishedName name)
        {
            var values = new Dictionary<string, string>();
            // Name parts with several values are skipped. TryAdd keeps the first value of a
            // repeated attribute in enumeration order, so a second OU is dropped.
            foreach (var rdn in name.EnumerateRelativeDistinguishedNames().Where(r => !r.HasMultipleElements))
                values.TryAdd(rdn.GetSingleElementType().Value, rdn.GetSingleElementValue());
            return values;
        }

        private static string ReadEku(X509Certificate2 certificate)
        {
            // Only the first enhanced key usage extension counts. Its OIDs are joined with a comma
            // and a space; the result is null without the extension and an empty string when the
            // extension lists none.
            var eku = certificate.Extensions.OfType<X509EnhancedKeyUsageExtension>().FirstOrDefault();
            return eku == null ? null : string.Join(", ", eku.EnhancedKeyUsages.Cast<System.Security.Cryptography.Oid>().Select(o => o.Value));
        }
    }
}
