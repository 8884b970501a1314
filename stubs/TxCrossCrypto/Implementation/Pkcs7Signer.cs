// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using TxCrossCrypto.Interface.Data.CheckSignDto;
using TxCrossCrypto.Interface.Data.InternalAbstract;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;
using BcTime = Org.BouncyCastle.Asn1.Cms.Time;
using TxHashAlgorithm = TxCrossCrypto.Interface.Enums.HashAlgorithm;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// CMS (PKCS#7) signing, checking and unpacking. Signatures are made with .NET's SignedCms and
    /// checked with BouncyCastle.
    /// </summary>
    public class Pkcs7Signer
    {
        private const string DataOid = "1.2.840.113549.1.7.1";
        private const string SignedDataOid = "1.2.840.113549.1.7.2";
        private const string ContentTypeOid = "1.2.840.113549.1.9.3";
        private const string MessageDigestOid = "1.2.840.113549.1.9.4";
        private const string SigningTimeOid = "1.2.840.113549.1.9.5";
        private const string RsaOid = "1.2.840.113549.1.1.1";

        private readonly KeyStorage _keys;

        public Pkcs7Signer(KeyStorage keys)
        {
            _keys = keys;
        }

        /// <summary>
        /// Signs the content; the signature carries the signer's certificate, and the content too
        /// unless detached.
        /// </summary>
        public void Sign(Stream content, Stream output, X509Certificate2Tx certificate, bool detached)
        {
            using var key = _keys.GetPrivateKey(certificate);
            output.Write(SignCms(TxCertStore.ReadAll(content), certificate, key, detached, X509IncludeOption.EndCertOnly));
        }

        /// <summary>
        /// A detached signature whose message digest is the given hash, computed by the caller with
        /// the certificate's hash algorithm.
        /// </summary>
        public void SignByHash(byte[] hash, Stream output, X509Certificate2Tx certificate)
        {
            using var key = _keys.GetPrivateKey(certificate);
            var (hashName, digestOid) = Digest(certificate);
            var signingTime = DateTimeOffset.UtcNow;
            var attributes = new AsnWriter(AsnEncodingRules.DER);
            WriteSignedAttributes(attributes, Asn1Tag.SetOf, hash, signingTime);
            var signature = key.SignData(attributes.Encode(), hashName, RSASignaturePadding.Pkcs1);

            var writer = new AsnWriter(AsnEncodingRules.DER);
            using (writer.PushSequence())
            {
                writer.WriteObjectIdentifier(SignedDataOid);
                using (writer.PushSequence(new Asn1Tag(TagClass.ContextSpecific, 0, true)))
                using (writer.PushSequence())
                {
                    writer.WriteInteger(1);
                    using (writer.PushSetOf()) WriteAlgorithm(writer, digestOid);
                    using (writer.PushSequence()) writer.WriteObjectIdentifier(DataOid);
                    using (writer.PushSetOf(new Asn1Tag(TagClass.ContextSpecific, 0, true))) writer.WriteEncodedValue(certificate.RawData);
                    using (writer.PushSetOf())
                    using (writer.PushSequence())
                    {
                        writer.WriteInteger(1);
                        using (writer.PushSequence())
                        {
                            writer.WriteEncodedValue(certificate.Certificate.IssuerName.RawData);
                            writer.WriteInteger(certificate.Certificate.SerialNumberBytes.Span);
                        }
                        WriteAlgorithm(writer, digestOid);
                        WriteSignedAttributes(writer, new Asn1Tag(TagClass.ContextSpecific, 0, true), hash, signingTime);
                        WriteAlgorithm(writer, RsaOid);
                        writer.WriteOctetString(signature);
                    }
                }
            }
            output.Write(writer.Encode());
        }

        /// <summary>
        /// An attached signature over the content.
        /// </summary>
        public void SignAttachByCategory(Stream content, Stream output, X509Certificate2Tx certificate) =>
            Sign(content, output, certificate, false);

        /// <summary>
        /// Checks every signer of a signature over the content against the certificates the
        /// signature carries.
        /// </summary>
        public IVerifyResult VerifyDetached(Stream content, Stream signature) => VerifyDetached(content, signature, null);

        /// <summary>
        /// Checks every signer against the certificates the signature carries and the given ones.
        /// </summary>
        public IVerifyResult VerifyDetached(Stream content, Stream signature, List<X509Certificate2Tx> certificates) =>
            Verify(new CmsSignedData(new CmsProcessableByteArray(TxCertStore.ReadAll(content)), TxCertStore.ReadAll(signature)),
                   certificates);

        /// <summary>
        /// Checks every signer of a detached signature whose content has the given hash.
        /// </summary>
        public IVerifyResult VerifyDetachedByHash(byte[] hash, Stream signature)
        {
            var signatureBytes = TxCertStore.ReadAll(signature);
            var hashes = new CmsSignedData(signatureBytes).GetSignerInfos().GetSigners()
                                                          .Select(s => s.DigestAlgorithmID.Algorithm.Id).Distinct()
                                                          .ToDictionary(oid => oid, _ => hash);
            return Verify(new CmsSignedData(hashes, signatureBytes), null);
        }

        /// <summary>
        /// The content an attached signature holds.
        /// </summary>
        public void UnpackSignedFile(Stream signed, Stream output)
        {
            var signedCms = new SignedCms();
            signedCms.Decode(TxCertStore.ReadAll(signed));
            output.Write(signedCms.ContentInfo.Content);
        }

        /// <summary>
        /// A CMS signature with a signing-time attribute, by the certificate's hash algorithm.
        /// </summary>
        internal static byte[] SignCms(byte[] content, X509Certificate2Tx certificate, RSA key, bool detached,
                                       X509IncludeOption includeOption)
        {
            var signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certificate.Certificate, key)
            {
                DigestAlgorithm = new Oid(Digest(certificate).Oid),
                IncludeOption = includeOption
            };
            signer.SignedAttributes.Add(new Pkcs9SigningTime(DateTime.UtcNow));
            var signedCms = new SignedCms(new ContentInfo(content), detached);
            signedCms.ComputeSignature(signer);
            return signedCms.Encode();
        }

        private static (HashAlgorithmName Name, string Oid) Digest(X509Certificate2Tx certificate) => certificate.HashAlgorithm switch
        {
            TxHashAlgorithm.SHA1   => (HashAlgorithmName.SHA1, "1.3.14.3.2.26"),
            TxHashAlgorithm.SHA384 => (HashAlgorithmName.SHA384, "2.16.840.1.101.3.4.2.2"),
            TxHashAlgorithm.SHA512 => (HashAlgorithmName.SHA512, "2.16.840.1.101.3.4.2.3"),
            _                      => (HashAlgorithmName.SHA256, "2.16.840.1.101.3.4.2.1")
        };

        private static IVerifyResult Verify(CmsSignedData signedData, List<X509Certificate2Tx> certificates)
        {
            var parser = new Org.BouncyCastle.X509.X509CertificateParser();
            var candidates = signedData.GetCertificates().EnumerateMatches(null)
                                       .Concat((certificates ?? new List<X509Certificate2Tx>()).Select(c => parser.ReadCertificate(c.RawData)))
                                       .ToList();
            var result = new VerifyResult();
            foreach (var signer in signedData.GetSignerInfos().GetSigners())
                result.Signers.Add(VerifySigner(signer, candidates.FirstOrDefault(c => signer.SignerID.Match(c))));
            return result;
        }

        private static SignerVerifyInfo VerifySigner(SignerInformation signer, BcCertificate certificate)
        {
            var signingTime = signer.SignedAttributes?[Org.BouncyCastle.Asn1.Cms.CmsAttributes.SigningTime];
            var info = new SignerVerifyInfo
            {
                Certificate = certificate == null ? null : X509CertificateLoader.LoadCertificate(certificate.GetEncoded()),
                SigningTime = signingTime == null ? null : BcTime.GetInstance(signingTime.AttrValues[0]).ToDateTime()
            };
            if (certificate == null)
            {
                info.ErrorMessage = "Не найден сертификат подписанта";
                return info;
            }
            try
            {
                info.IsValidSign = signer.Verify(certificate.GetPublicKey());
                if (!info.IsValidSign) info.ErrorMessage = "Значение подписи не верно";
            }
            catch (Exception e) when (e is CmsException or SecurityUtilityException)
            {
                info.ErrorMessage = $"Подпись не прошла проверку: {e.Message}";
            }
            return info;
        }

        private static void WriteSignedAttributes(AsnWriter writer, Asn1Tag tag, byte[] hash, DateTimeOffset signingTime)
        {
            using (writer.PushSetOf(tag))
            {
                WriteAttribute(writer, ContentTypeOid, w => w.WriteObjectIdentifier(DataOid));
                WriteAttribute(writer, SigningTimeOid, w => w.WriteUtcTime(signingTime));
                WriteAttribute(writer, MessageDigestOid, w => w.WriteOctetString(hash));
            }
        }

        private static void WriteAttribute(AsnWriter writer, string oid, Action<AsnWriter> writeValue)
        {
            using (writer.PushSequence())
            {
                writer.WriteObjectIdentifier(oid);
                using (writer.PushSetOf()) writeValue(writer);
            }
        }

        private static void WriteAlgorithm(AsnWriter writer, string oid)
        {
            using (writer.PushSequence())
            {
                writer.WriteObjectIdentifier(oid);
                writer.WriteNull();
            }
        }
    }
}
