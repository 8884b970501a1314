/*
 * Tests the agent's certificate-store handlers against the current user's store. RSA certificates
 * are made with CertificateRequest and GOST R 34.10-2012 ones with BouncyCastle. They are
 * installed through TestCertificates inside using blocks, so each goes away with its test. Replies
 * from AgentClient are searched by thumbprint with Find and Thumbs, after Ok checks that no error
 * came back. When the agent itself adds a certificate, RemoveFromMy deletes it and asserts that it
 * was there.
 */
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Org.BouncyCastle.Asn1.CryptoPro;
using Org.BouncyCastle.Asn1.Rosstandart;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Xunit;

namespace Agent.Tests
{
    public class CertificateStoreTests
    {
        /// <summary>
        /// The agent cannot load these Base64 bytes as a certificate. AddCertToStore answers false
        /// for them rather than an error, and TestMethod reports a failure.
        /// </summary>
        private const string NotACert = "bm90IGEgY2VydGlmaWNhdGU=";

        [Fact]
        public async Task AddCertToStore_AddsCertificate_FalseForNoCertificate_ErrorForEmpty()
        {
            using var client = new AgentClient();
            using var cert = TestCertificates.CreateRsa("CN=Add " + Guid.NewGuid());
            try
            {
                // The agent adds the certificate to CurrentUser\My. The finally block proves this
                // by removing it and asserting that it was found.
                var reply = await client.Call(new { methodName = "AddCertToStore", content = Convert.ToBase64String(cert.RawData) });
                Assert.True(reply.GetProperty("result").GetBoolean());
            }
            finally
            {
                Assert.True(RemoveFromMy(cert.Thumbprint));
            }
            Assert.False((await client.Call(new { methodName = "AddCertToStore", content = NotACert })).GetProperty("result").GetBoolean());
            // Empty content gives an error reply, not a false result.
            var empty = await client.Call(new { methodName = "AddCertToStore", content = "" });
            Assert.Contains("Передано пустое описание сертификата для добавления!", empty.GetProperty("error").GetString());
        }

        [Fact]
        public async Task GetCertificatesFromStore_DescribesCertificateAndItsIssuer()
        {
            using var client = new AgentClient();
            var id = Guid.NewGuid().ToString("N");
            using var caKey = RSA.Create(2048);
            var caRequest = new CertificateRequest("CN=Test CA " + id, caKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Marking this certificate as a CA lets it issue the leaf below and lets the agent
            // describe the leaf's root.
            caRequest.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            using var ca = caRequest.CreateSelfSigned(DateTimeOffset.Now.AddDays(-2), DateTimeOffset.Now.AddYears(1));
            using var key = RSA.Create(2048);
            var request = new CertificateRequest(RichName(id), key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(
                new OidCollection { new Oid("1.3.6.1.5.5.7.3.2"), new Oid("1.3.6.1.5.5.7.3.4") }, false));
            // The serial bytes 1, 2, 3, 4 come back as the hex string "01020304" in serialNumber.
            using var leaf = request.Create(ca, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddMonths(6), new byte[] { 1, 2, 3, 4 });
            // Public-only copies go into the store, so the agent finds the CA there as the leaf's
            // issuer.
            using var caInStore = TestCertificates.Install(X509CertificateLoader.LoadCertificate(ca.RawData));
            using var leafInStore = TestCertificates.Install(X509CertificateLoader.LoadCertificate(leaf.RawData));

            // With gostOnly false, RSA certificates stay in the list.
            var reply = await client.Call(new { methodName = "GetCertificatesFromStore", storeName = "My", gostOnly = false });

            var desc = Find(reply, "certificates", leaf.Thumbprint);
            // Each key names a field read from RichName's subject. For example, the 1.2.643.100.4
            // value 7701234567 comes back as inn and the 1.2.643.3.131.1.1 value as innFl. The two
            // EKU OIDs are joined with ", ", and the root fields describe the CA.
            var expected = new Dictionary<string, string>
            {
                ["cn"] = "Иванов " + id, ["o"] = "ООО Ромашка", ["ou"] = "Бухгалтерия", ["title"] = "Директор", ["surName"] = "Иванов",
                ["givenName"] = "Иван Иванович", ["country"] = "RU", ["state"] = "77 Москва", ["locality"] = "Москва",
                ["street"] = "ул. Тверская, 1", ["email"] = "ivanov@example.ru", ["inn"] = "7701234567", ["innFl"] = "771234567890",
                ["ogrn"] = "1027700132195", ["snils"] = "12345678901", ["serialNumber"] = "01020304", ["issuer"] = leaf.Issuer,
                ["eku"] = "1.3.6.1.5.5.7.3.2, 1.3.6.1.5.5.7.3.4", ["publicKeyBodyInBase64"] = Convert.ToBase64String(leaf.GetPublicKey()),
                ["publicKeyOID"] = "1.2.840.113549.1.1.1", ["rootThumb"] = ca.Thumbprint, ["rootSerialNumber"] = ca.SerialNumber,
                ["rootCN"] = "Test CA " + id
            };
            // Reading every expected key from the reply into a second dictionary compares all
            // string fields in one assertion that shows every mismatch.
            Assert.Equal(expected, expected.ToDictionary(p => p.Key, p => desc.GetProperty(p.Key).GetString()));
            // Validity dates come as numbers of Unix milliseconds.
            Assert.Equal(new DateTimeOffset(leaf.NotBefore).ToUnixTimeMilliseconds(), desc.GetProperty("notBefore").GetDouble());
            Assert.Equal(new DateTimeOffset(leaf.NotAfter).ToUnixTimeMilliseconds(), desc.GetProperty("notAfter").GetDouble());
            Assert.Equal("My", desc.GetProperty("storeName")[0].GetString());
            // The CA's name has no O attribute, so its o field is JSON null rather than absent.
            Assert.Equal(JsonValueKind.Null, Find(reply, "certificates", ca.Thumbprint).GetProperty("o").ValueKind);
        }

        [Fact]
        public async Task GetCertificatesFromStore_AppliesGostOnlyTimeValidityAndChain()
        {
            using var client = new AgentClient();
            using var rsa = TestCertificates.InstallRsa("CN=Rsa " + Guid.NewGuid());
            using var gost = TestCertificates.Install(CreateGost("CN=Gost " + Guid.NewGuid(), false));
            using var expired = TestCertificates.InstallRsa("CN=Expired " + Guid.NewGuid(), notBefore: DateTimeOffset.Now.AddYears(-2),
                                                            notAfter: DateTimeOffset.Now.AddDays(-1));
            // Lists only the thumbprints, after Ok has checked that the reply carries no error.
            async Task<List<string>> List(object request) => Thumbs(await client.Call(request), "certificates");

            // With gostOnly true, the RSA certificate drops out and the GOST one stays.
            var gostOnly = await List(new { methodName = "GetCertificatesFromStore", gostOnly = true });
            Assert.Contains(gost.Thumbprint, gostOnly);
            Assert.DoesNotContain(rsa.Thumbprint, gostOnly);
            // Without flags, time validity is checked, so the certificate that expired yesterday
            // is left out. Setting checkTimeValidityFlag to false brings it back.
            var valid = await List(new { methodName = "GetCertificatesFromStore" });
            Assert.Contains(rsa.Thumbprint, valid);
            Assert.DoesNotContain(expired.Thumbprint, valid);
            Assert.Contains(expired.Thumbprint, await List(new { methodName = "GetCertificatesFromStore", checkTimeValidityFlag = false }));
            // a self-signed certificate has no trusted chain
            Assert.DoesNotContain(rsa.Thumbprint, await List(new { methodName = "GetCertificatesFromStore", checkChainFlag = true }));
        }

        [Fact]
        public async Task MrGetCertificate_ReturnsDer_ErrorsForUnknownAndEmpty()
        {
            using var client = new AgentClient();
            using var cert = TestCertificates.InstallRsa("CN=Get " + Guid.NewGuid());

            // A lower-case thumbprint still finds the certificate, and cert_content_B64 is its DER
            // in Base64.
            var reply = await client.Call(new { methodName = "MrGetCertificate", thumbPrint = cert.Thumbprint.ToLowerInvariant() });
            Assert.Equal(cert.Base64, reply.GetProperty("cert_content_B64").GetString());

            // A thumbprint that isn't in the store yields an error that quotes it.
            var unknown = await client.Call(new { methodName = "MrGetCertificate", thumbPrint = new string('0', 40) });
            Assert.Contains(new string('0', 40), unknown.GetProperty("error").GetString());
            var empty = await client.Call(new { methodName = "MrGetCertificate", thumbPrint = "" });
            Assert.Contains("Передано пустое описание отпечатка сертификата!", empty.GetProperty("error").GetString());
        }

        [Theory]
        [InlineData("gost256", 1)]
        [InlineData("gost512", 2)]
        [InlineData("rsa", 0)]
        public async Task GetCertificateType_FollowsSignatureAlgorithm(string kind, int type)
        {
            using var client = new AgentClient();
            // The certificate is sent as Base64 without being installed. Per the inline data, RSA
            // gives type 0, 256-bit GOST gives 1 and 512-bit GOST gives 2.
            using var cert = kind == "rsa" ? TestCertificates.CreateRsa() : CreateGost("CN=Type", kind == "gost512");

            var reply = await client.Call(new { methodName = "GetCertificateType", cert = Convert.ToBase64String(cert.RawData) });

            Assert.Equal(type, reply.GetProperty("type").GetInt32());
        }

        [Fact]
        public async Task LoadAllCerts_ListsKeyedCertificatesValidSixMonthsBeforeServerTime()
        {
            using var client = new AgentClient();
            var now = DateTimeOffset.Now;
            var id = Guid.NewGuid().ToString("N");
            using var key = RSA.Create(2048);
            var request = new CertificateRequest(RichName(id), key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var ski = new X509SubjectKeyIdentifierExtension(request.PublicKey, false);
            // The authority key identifier is built from the certificate's own subject key
            // identifier, so authorityKeyIdentifier must equal that identifier in hex. Because the
            // certificate is self-signed, cnIssuer equals cn.
            request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromSubjectKeyIdentifier(ski));
            using var created = request.CreateSelfSigned(now.AddDays(-1), now.AddYears(1));
            // A round trip through PFX keeps the private key on the installed copy. LoadAllCerts
            // lists only certificates with a key, which is why noKey, loaded from raw bytes, must
            // be absent.
            using var current = TestCertificates.Install(X509CertificateLoader.LoadPkcs12(created.Export(X509ContentType.Pfx), null));
            // This certificate expired a month ago, yet it is still listed when ServerTime is 0.
            using var recent = TestCertificates.InstallRsa("CN=Recent " + id, notBefore: now.AddYears(-1), notAfter: now.AddMonths(-1));
            using var noKey = TestCertificates.Install(X509CertificateLoader.LoadCertificate(TestCertificates.CreateRsa("CN=NoKey " + id).RawData));

            var reply = await client.Call(new { methodName = "LoadAllCerts", ServerTime = 0L, forPrint = false });
            var thumbs = Thumbs(reply, "certs");
            Assert.Contains(current.Thumbprint, thumbs);
            Assert.Contains(recent.Thumbprint, thumbs);
            Assert.DoesNotContain(noKey.Thumbprint, thumbs);
            var desc = Find(reply, "certs", current.Thumbprint);
            var expected = new Dictionary<string, string>
            {
                ["org"] = "ООО Ромашка", ["cn"] = "Иванов " + id, ["cnIssuer"] = "Иванов " + id, ["sn"] = "Иванов",
                ["gn"] = "Иван Иванович", ["inn"] = "7701234567", ["snils"] = "12345678901", ["serial"] = created.SerialNumber,
                ["authorityKeyIdentifier"] = Convert.ToHexString(ski.SubjectKeyIdentifierBytes.Span), ["subject"] = created.Subject
            };
            Assert.Equal(expected, expected.ToDictionary(p => p.Key, p => desc.GetProperty(p.Key).GetString()));

            // ServerTime is a Windows file time nine months ahead. With the cutoff six months
            // before it, as the test name says, the cutoff falls about three months from now. So
            // recent, which ended a month ago, drops out, while current, which ends in a year,
            // stays.
            var later = Thumbs(await client.Call(new { methodName = "LoadAllCerts", ServerTime = now.AddMonths(9).ToFileTime() }), "certs");
            Assert.Contains(current.Thumbprint, later);
            Assert.DoesNotContain(recent.Thumbprint, later);
        }

        [Theory]
        [InlineData("MrCalcHashThumb", false)]
        [InlineData("MrCalcHashCert", true)]
        public async Task MrCalcHash_UsesTheCertificatesHashAlgorithm(string method, bool gost)
        {
            using var client = new AgentClient();
            var subject = "Hash " + Guid.NewGuid();
            using var cert = gost ? TestCertificates.Install(CreateGost("CN=" + subject, false)) : TestCertificates.InstallRsa("CN=" + subject);
            var content = Encoding.UTF8.GetBytes("содержимое для хэша");

            // Both the subject and the thumbprint are sent, so each method can find the
            // certificate by its own key.
            var reply = await client.Call(new { methodName = method, content = Convert.ToBase64String(content), cert = subject,
                                                cert_thumb = cert.Thumbprint });

            // SHA-256 is the expected hash for the RSA certificate. For the GOST one, the 256-bit
            // GOST R 34.11-2012 digest overwrites the same 32-byte array in place.
            var expected = SHA256.HashData(content);
            if (gost)
            {
                var digest = new Gost3411_2012_256Digest();
                digest.BlockUpdate(content, 0, content.Length);
                digest.DoFinal(expected, 0);
            }
            Assert.Equal(Convert.ToBase64String(expected), Ok(reply).GetProperty("hash_content").GetString());
        }

        [Fact]
        public async Task TestMethod_ReportsEnvironmentAndAddsCertificates()
        {
            using var client = new AgentClient();
            using var cert = TestCertificates.CreateRsa("CN=TestMethod " + Guid.NewGuid());
            JsonElement reply;
            try
            {
                // The first entry is a real certificate for My; the second is not a certificate.
                reply = await client.Call(new
                {
                    methodName = "TestMethod", checkCp = false,
                    base64Certs = new[] { new { store = "My", certBase64 = Convert.ToBase64String(cert.RawData) },
                                          new { store = "My", certBase64 = NotACert } }
                });
            }
            finally
            {
                // The agent added the valid certificate to My. Removing it also proves it landed
                // there.
                Assert.True(RemoveFromMy(cert.Thumbprint));
            }

            // The OS string must match the runtime's own, and the browser and trusted-domain
            // fields are fixed texts.
            Assert.Equal((RuntimeInformation.OSDescription, "IE нет", "Понятия доверенный домен нет"),
                         (reply.GetProperty("osVersion").GetString(), reply.GetProperty("ieVersion").GetString(),
                          reply.GetProperty("trustedURL").GetString()));
            var checks = reply.GetProperty("checkCerts").EnumerateArray().ToList();
            Assert.Equal(2, checks.Count);
            // A certificate added without trouble has a null result, while the failed one gets a
            // message.
            Assert.Equal(JsonValueKind.Null, checks[0].GetProperty("result").ValueKind);
            Assert.StartsWith("Не удалось добавить сертификат", checks[1].GetProperty("result").GetString());
        }

        [Fact]
        public async Task TestMethod_WithCheckCp_ReportsProviderVersionAndUncheckedTools()
        {
            using var client = new AgentClient();

            var reply = Ok(await client.Call(new { methodName = "TestMethod", checkCp = true }));

            // With checkCp, the provider version comes as major.minor. The random number generator
            // and licence checks report fixed could-not-check messages, and checkCpCode is "1".
            Assert.Matches(@"^\d+\.\d+$", reply.GetProperty("cpVersion").GetString());
            Assert.Equal(("Не удалось проверить статус ДСЧ!", "Не удалось проверить валидность лицензии Крипто-Про!", "1"),
                         (reply.GetProperty("rngStatus").GetString(), reply.GetProperty("cryptoLicense").GetString(),
                          reply.GetProperty("checkCpCode").GetString()));
        }

        private static X500DistinguishedName RichName(string id)
        {
            var name = new X500DistinguishedNameBuilder();
            name.AddCountryOrRegion("RU");
            name.AddStateOrProvinceName("77 Москва");
            name.AddLocalityName("Москва");
            name.Add("2.5.4.9", "ул. Тверская, 1");
            name.AddOrganizationName("ООО Ромашка");
            name.AddOrganizationalUnitName("Бухгалтерия");
            name.Add("2.5.4.12", "Директор");
            name.Add("2.5.4.4", "Иванов");
            name.Add("2.5.4.42", "Иван Иванович");
            name.AddEmailAddress("ivanov@example.ru");
            // These four identifier values are encoded as ASN.1 NumericString.
            name.Add("1.2.643.3.131.1.1", "771234567890", UniversalTagNumber.NumericString);
            name.Add("1.2.643.100.4", "7701234567", UniversalTagNumber.NumericString);
            name.Add("1.2.643.100.1", "1027700132195", UniversalTagNumber.NumericString);
            name.Add("1.2.643.100.3", "12345678901", UniversalTagNumber.NumericString);
            name.AddCommonName("Иванов " + id);
            return name.Build();
        }

        /// <summary>A self-signed GOST R 34.10-2012 certificate (256 or 512 bits), public part only.</summary>
        private static X509Certificate2 CreateGost(string subject, bool bits512)
        {
            // Uses parameter set A of the chosen size, paired with the GOST R 34.11-2012 digest of
            // the same size.
            var curve = bits512 ? RosstandartObjectIdentifiers.id_tc26_gost_3410_12_512_paramSetA
                                : RosstandartObjectIdentifiers.id_tc26_gost_3410_12_256_paramSetA;
            var digest = bits512 ? RosstandartObjectIdentifiers.id_tc26_gost_3411_12_512 : RosstandartObjectIdentifiers.id_tc26_gost_3411_12_256;
            var domain = new ECNamedDomainParameters(curve, ECGost3410NamedCurves.GetByOid(curve));
            var generator = new ECKeyPairGenerator("ECGOST3410");
            // The key pair is generated on that curve, with the digest OID carried in its
            // parameters.
            generator.Init(new ECKeyGenerationParameters(new ECGost3410Parameters(domain, curve, digest, null), new SecureRandom()));
            var keys = generator.GenerateKeyPair();
            var builder = new X509V3CertificateGenerator();
            builder.SetSerialNumber(Org.BouncyCastle.Math.BigInteger.ValueOf(DateTime.Now.Ticks));
            builder.SetIssuerDN(new X509Name(subject));
            builder.SetSubjectDN(new X509Name(subject));
            // Valid from yesterday to a year ahead, so time checks accept it.
            builder.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            builder.SetNotAfter(DateTime.UtcNow.AddYears(1));
            builder.SetPublicKey(keys.Public);
            // The signature algorithm name must match the key size chosen above.
            var algorithm = bits512 ? "GOST3411-2012-512WITHECGOST3410-2012-512" : "GOST3411-2012-256WITHECGOST3410-2012-256";
            // Reloading the encoded certificate gives an X509Certificate2 without a private key.
            return X509CertificateLoader.LoadCertificate(builder.Generate(new Asn1SignatureFactory(algorithm, keys.Private)).GetEncoded());
        }

        private static JsonElement Ok(JsonElement reply)
        {
            // When an error property is present, the test fails with the error text as its
            // message. Otherwise the reply is returned for chaining.
            Assert.False(reply.TryGetProperty("error", out var error), error.ToString());
            return reply;
        }

        /// <summary>
        /// First throws when no entry has the thumbprint, which fails the test.
        /// </summary>
        private static JsonElement Find(JsonElement reply, string list, string thumbprint) =>
            reply.GetProperty(list).EnumerateArray().First(c => c.GetProperty("thumb").GetString() == thumbprint);

        private static List<string> Thumbs(JsonElement reply, string list) =>
            Ok(reply).GetProperty(list).EnumerateArray().Select(c => c.GetProperty("thumb").GetString()).ToList();

        /// <summary>Removes what the agent put in CurrentUser\My; true when it was there.</summary>
        private static bool RemoveFromMy(string thumbprint)
        {
            using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            // With validOnly false, the certificate is found whatever its validity.
            var found = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint, false);
            store.RemoveRange(found);
            return found.Count > 0;
        }
    }
}
