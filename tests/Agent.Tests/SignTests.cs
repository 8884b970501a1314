/*
 * Signs through the agent and decodes each result locally, or builds signatures locally and
 * submits them to the agent's verify requests. Sign posts content with a certificate thumbprint
 * and returns the decoded sign_content. ReadDetached pairs a detached signature with its content.
 * AssertSigner and AssertFailed describe the passing and failing shapes of a verify reply.
 * Certificates are created per test, and the ones the agent signs with are installed.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Agent.Tests
{
    /// <summary>
    /// PKCS#7 and raw signing and checking through the agent; every signature it makes is read back
    /// with SignedCms.
    /// </summary>
    public class SignTests
    {
        /// <summary>
        /// Non-ASCII text; ContentB64 is the signed content and OtherB64 the mismatching content
        /// for the verify requests.
        /// </summary>
        private static readonly byte[] Content = Encoding.UTF8.GetBytes("подписываемый документ");
        private static readonly string ContentB64 = Convert.ToBase64String(Content);
        private static readonly string OtherB64 = Convert.ToBase64String(Encoding.UTF8.GetBytes("другой документ"));

        /// <summary>
        /// content replaces ContentB64 when given; MrSignByHash sends a base64 digest through it.
        /// </summary>
        private static async Task<byte[]> Sign(AgentClient client, string method, TestCertificates cert, string content = null)
        {
            var reply = await client.Call(new { methodName = method, content = content ?? ContentB64, cert_thumb = cert.Thumbprint });
            return Convert.FromBase64String(reply.GetProperty("sign_content").GetString());
        }

        /// <summary>
        /// With detached set and Content supplied, Decode binds the signature to that content.
        /// CheckSignature(true) verifies the signature only, without building a certificate chain,
        /// and throws when the content differs.
        /// </summary>
        private static SignedCms ReadDetached(byte[] signature, byte[] content)
        {
            var cms = new SignedCms(new ContentInfo(content), true);
            cms.Decode(signature);
            cms.CheckSignature(true);
            return cms;
        }

        /// <summary>
        /// Expects exactly one signer with every validity flag set and the details of the given
        /// certificate.
        /// </summary>
        private static void AssertSigner(JsonElement reply, TestCertificates cert)
        {
            Assert.Equal(1, reply.GetProperty("sgnsCount").GetInt32());
            Assert.True(reply.GetProperty("isSignOK").GetBoolean());
            var signer = reply.GetProperty("sgnsInfo")[0];
            Assert.True(signer.GetProperty("sgnValid").GetBoolean());
            Assert.True(signer.GetProperty("certValid").GetBoolean());
            Assert.True(signer.GetProperty("signOK").GetBoolean());
            // Every test that uses AssertSigner signs with a certificate whose CN is "Sign Test".
            Assert.Equal("Sign Test", signer.GetProperty("sgnCN").GetString());
            Assert.Equal(cert.Thumbprint, signer.GetProperty("sgnCertThumb").GetString());
            Assert.Equal(cert.Base64, signer.GetProperty("publicKeyBodyInBase64").GetString());
            // The signing time must lie within the last five minutes, so the signature has to be
            // made during the test.
            Assert.InRange(signer.GetProperty("sgnDT").GetDateTimeOffset(), DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow);
        }

        /// <summary>
        /// Only the first signer is inspected, and it must carry a non-empty error message.
        /// </summary>
        private static void AssertFailed(JsonElement reply)
        {
            Assert.False(reply.GetProperty("isSignOK").GetBoolean());
            var signer = reply.GetProperty("sgnsInfo")[0];
            Assert.False(signer.GetProperty("sgnValid").GetBoolean());
            Assert.False(string.IsNullOrEmpty(signer.GetProperty("errMsg").GetString()));
        }

        [Fact]
        public async Task MrSign_EmbedsContentSignedByTheCertificate()
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();

            var cms = new SignedCms();
            cms.Decode(await Sign(client, "MrSign", cert));
            cms.CheckSignature(true);

            // MrSign embeds the content rather than detaching it, and a signing-time attribute
            // must be among the signed attributes.
            Assert.False(cms.Detached);
            Assert.Equal(Content, cms.ContentInfo.Content);
            Assert.Equal(cert.Thumbprint, cms.SignerInfos[0].Certificate.Thumbprint);
            // SignedCms decodes well-known attributes into Pkcs9 types, which is why a type test
            // finds the signing time.
            Assert.Contains(cms.SignerInfos[0].SignedAttributes.Cast<CryptographicAttributeObject>(),
                            a => a.Values[0] is Pkcs9SigningTime);
        }

        [Theory]
        [InlineData("MrSignAttach")]
        [InlineData("SignAttach")]
        public async Task SignAttach_GivesDetachedSignatureWithCertificate(string method)
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();

            // Both method names must produce a detached signature that embeds the signer's
            // certificate.
            var cms = ReadDetached(await Sign(client, method, cert), Content);

            Assert.Equal(cert.Thumbprint, cms.SignerInfos[0].Certificate.Thumbprint);
        }

        [Fact]
        public async Task MrSignByHash_SignsTheGivenDigest_AndRejectsNonBase64()
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();
            // The SHA-256 digest of Content is sent as the content, yet the signature must verify
            // against Content itself. This shows the digest went into the messageDigest attribute
            // unchanged.
            var digest = SHA256.HashData(Content);

            var cms = ReadDetached(await Sign(client, "MrSignByHash", cert, Convert.ToBase64String(digest)), Content);
            var messageDigest = cms.SignerInfos[0].SignedAttributes.Cast<CryptographicAttributeObject>()
                                   .Select(a => a.Values[0]).OfType<Pkcs9MessageDigest>().Single();
            Assert.Equal(digest, messageDigest.MessageDigest);
            Assert.Equal(cert.Thumbprint, cms.SignerInfos[0].Certificate.Thumbprint);

            // Content that is not base64 must produce a reply with an error field.
            var error = await client.Call(new { methodName = "MrSignByHash", content = "не base64!", cert_thumb = cert.Thumbprint });
            Assert.True(error.TryGetProperty("error", out _));
        }

        [Fact]
        public async Task SignData_SignatureWithoutCertificate_PassesCheckSignatureForSameContentOnly()
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();

            var reply = await client.Call(new { methodName = "SignData", base64content = ContentB64, signerCertificateThumbprint = cert.Thumbprint });
            var signature = reply.GetProperty("base64Signature").GetString();
            Assert.Equal(cert.Base64, reply.GetProperty("base64SenderPublicKey").GetString());

            var cms = new SignedCms(new ContentInfo(Content), true);
            cms.Decode(Convert.FromBase64String(signature));
            // SignData's signature carries no certificate, so local verification needs the
            // certificate passed in as an extra store.
            Assert.Empty(cms.Certificates);
            cms.CheckSignature(new X509Certificate2Collection(cert.Certificate), true);

            // CheckSignature must accept the signed content and reject OtherB64.
            foreach (var (content, correct) in new[] { (ContentB64, true), (OtherB64, false) })
            {
                var check = await client.Call(new { methodName = "CheckSignature", base64content = content, base64signature = signature,
                                                     signerCertificateThumbprint = cert.Thumbprint });
                Assert.Equal(correct, check.GetProperty("correct").GetBoolean());
            }

            // Without the certificate the signer cannot be checked.
            AssertFailed(await client.Call(new { methodName = "MrCheckSign", content = ContentB64, sgn_content = signature }));
        }

        [Fact]
        public async Task MrCheckSign_ReportsSigner_AndFailsForChangedContent()
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();
            // One detached signature serves both the matching and the mismatching check.
            var signature = Convert.ToBase64String(await Sign(client, "MrSignAttach", cert));

            AssertSigner(await client.Call(new { methodName = "MrCheckSign", content = ContentB64, sgn_content = signature }), cert);
            AssertFailed(await client.Call(new { methodName = "MrCheckSign", content = OtherB64, sgn_content = signature }));
        }

        [Fact]
        public async Task MrCheckSignByHash_ReportsSigner_AndFailsForOtherDigest()
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();
            var digest = Convert.ToBase64String(SHA256.HashData(Content));
            var signature = Convert.ToBase64String(await Sign(client, "MrSignByHash", cert, digest));
            // otherDigest is the SHA-256 of the other text, so the signature's messageDigest no
            // longer fits it.
            var otherDigest = Convert.ToBase64String(SHA256.HashData(Convert.FromBase64String(OtherB64)));

            AssertSigner(await client.Call(new { methodName = "MrCheckSignByHash", hash_content = digest, sgn_content = signature }), cert);
            AssertFailed(await client.Call(new { methodName = "MrCheckSignByHash", hash_content = otherDigest, sgn_content = signature }));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task MrCheckSignWithCert_ChecksAgainstTheGivenCertificate(bool byThumb)
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();
            var signed = await client.Call(new { methodName = "SignData", base64content = ContentB64, signerCertificateThumbprint = cert.Thumbprint });
            var signature = signed.GetProperty("base64Signature").GetString();

            // The signature from SignData carries no certificate, so a passing check requires the
            // certificate from the request, given either by thumbprint or by base64 body.
            var reply = byThumb
                ? await client.Call(new { methodName = "MrCheckSignWithCert", content = ContentB64, sgn_content = signature,
                                          publicKeysArrayThumb = new[] { cert.Thumbprint } })
                : await client.Call(new { methodName = "MrCheckSignWithCert", content = ContentB64, sgn_content = signature,
                                          publicKeysArrayBase64 = new[] { cert.Base64 } });

            AssertSigner(reply, cert);
        }

        [Fact]
        public async Task MrUnpackSignedFile_GivesTheSignedContent()
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();

            var reply = await client.Call(new { methodName = "MrUnpackSignedFile", sgn_data = Convert.ToBase64String(await Sign(client, "MrSign", cert)) });

            Assert.Equal(ContentB64, reply.GetProperty("unpack_data").GetString());
        }

        [Fact]
        public async Task MrGetCertsInfoFromSign_DescribesTheSigner()
        {
            using var cert = TestCertificates.InstallRsa("CN=Sign Test");
            using var client = new AgentClient();

            var reply = await client.Call(new { methodName = "MrGetCertsInfoFromSign", signDataB64 = Convert.ToBase64String(await Sign(client, "MrSign", cert)) });

            Assert.Equal(cert.Thumbprint, reply.GetProperty("certificates")[0].GetProperty("thumb").GetString());
        }

        [Fact]
        public async Task MrCheckSign_TwoSigners_OneWithExpiredCertificateSpoilsTheWhole()
        {
            // All three certificates are only created, and signatures are made locally. The
            // expired one was valid from two years ago until one year ago.
            using var first = TestCertificates.CreateRsa("CN=Sign Test");
            using var second = TestCertificates.CreateRsa("CN=Sign Second");
            using var expired = TestCertificates.CreateRsa("CN=Sign Expired", DateTimeOffset.Now.AddYears(-2), DateTimeOffset.Now.AddYears(-1));
            using var client = new AgentClient();

            // Each call to ComputeSignature on the same detached SignedCms adds one signer.
            // EndCertOnly embeds each signer's certificate so the agent can find it.
            async Task<JsonElement> Check(params X509Certificate2[] signers)
            {
                var cms = new SignedCms(new ContentInfo(Content), true);
                foreach (var signer in signers) cms.ComputeSignature(new CmsSigner(signer) { IncludeOption = X509IncludeOption.EndCertOnly });
                return await client.Call(new { methodName = "MrCheckSign", content = ContentB64, sgn_content = Convert.ToBase64String(cms.Encode()) });
            }

            // Two valid signers must give two entries and an overall pass.
            var good = await Check(first, second);
            Assert.Equal(2, good.GetProperty("sgnsCount").GetInt32());
            Assert.True(good.GetProperty("isSignOK").GetBoolean());

            // One expired signer must turn the overall result false, even though the other signer
            // passes.
            var reply = await Check(first, expired);
            Assert.Equal(2, reply.GetProperty("sgnsCount").GetInt32());
            Assert.False(reply.GetProperty("isSignOK").GetBoolean());
            // Single requires exactly one failing signer, and it must be the one with the expired
            // certificate.
            var bad = reply.GetProperty("sgnsInfo").EnumerateArray().Single(s => !s.GetProperty("signOK").GetBoolean());
            Assert.Equal(expired.Thumbprint, bad.GetProperty("sgnCertThumb").GetString());
            // The expired signer's signature itself still verifies, and only its certificate is
            // reported invalid, with an error message.
            Assert.True(bad.GetProperty("sgnValid").GetBoolean());
            Assert.False(bad.GetProperty("certValid").GetBoolean());
            Assert.False(string.IsNullOrEmpty(bad.GetProperty("errMsg").GetString()));
        }
    }
}
