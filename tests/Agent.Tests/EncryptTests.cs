/*
 * Exercises the agent's encryption requests end to end: each test sends an anonymous object or
 * dictionary through AgentClient.Call and inspects the JSON reply. Where a .NET reader exists, the
 * ciphertext is also opened outside the agent. EnvelopedCms opens the PKCS#7 envelopes from
 * MrEncrypt, and ReadRaw opens the raw replies from EncryptData and EncryptData2. Tests that
 * expect the agent to find a certificate or key use TestCertificates.InstallRsa. Tests that build
 * envelopes locally with Envelope, or that expect the agent to lack a key, use CreateRsa.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Agent.Tests
{
    /// <summary>
    /// PKCS#7 and raw encryption and decryption through the agent's requests.
    /// </summary>
    public class EncryptTests
    {
        /// <summary>
        /// Non-ASCII text, so a decrypt reply matches only if every UTF-8 byte survives. The u8
        /// literal fixes the bytes as UTF-8, giving 33 bytes: 16 Cyrillic letters at two bytes
        /// each, two spaces and three digits.
        /// </summary>
        private static readonly byte[] Content = "Шифруемый текст 123"u8.ToArray();
        /// <summary>
        /// Requests carry content as base64, and the agent's decrypt replies are compared with this
        /// string rather than with decoded bytes.
        /// </summary>
        private static readonly string Base64Content = Convert.ToBase64String(Content);

        [Fact]
        public async Task MrEncrypt_ForTwoRecipients_EachKeyReadsIt_AndMrDecryptGivesItBack()
        {
            using var first = TestCertificates.InstallRsa("CN=Encrypt Test A");
            using var second = TestCertificates.InstallRsa("CN=Encrypt Test B");
            using var client = new AgentClient();

            // One recipient is named by the thumbprint of an installed certificate and the other
            // by its base64 certificate body, so one envelope exercises both request lists.
            var reply = await client.Call(new { methodName = "MrEncrypt", content = Base64Content,
                                                publicKeysArrayThumb = new[] { first.Thumbprint },
                                                publicKeysArrayBase64 = new[] { second.Base64 } });
            var encrypted = Convert.FromBase64String(reply.GetProperty("enc_content").GetString());

            // Each certificate must locate its own RecipientInfo and recover the same bytes, which
            // shows the envelope was made for both keys.
            foreach (var certificate in new[] { first.Certificate, second.Certificate })
            {
                // Decoding into a new object on each pass starts every recipient from the encoded
                // envelope rather than from the previous pass's decrypted state.
                var envelope = new EnvelopedCms();
                envelope.Decode(encrypted);
                // Single throws when the certificate matches no recipient or more than one, so
                // this also checks that each key appears exactly once.
                var recipient = envelope.RecipientInfos.Cast<RecipientInfo>()
                                        .Single(r => r.RecipientIdentifier.MatchesCertificate(certificate));
                using var key = certificate.GetRSAPrivateKey();
                envelope.Decrypt(recipient, key);
                Assert.Equal(Content, envelope.ContentInfo.Content);
            }

            // The agent decrypts with a key it holds; dec_content comes back as base64, hence the
            // comparison with Base64Content.
            var decrypted = await client.Call(new { methodName = "MrDecrypt", enc_content = Convert.ToBase64String(encrypted) });
            Assert.Equal(Base64Content, decrypted.GetProperty("dec_content").GetString());
        }

        [Fact]
        public async Task MrEncrypt_WithBothListsEmpty_Fails()
        {
            using var client = new AgentClient();
            // With both lists empty the reply must carry an error whose text mentions
            // publicKeysArrayThumb; only that field name is checked.
            var reply = await client.Call(new { methodName = "MrEncrypt", content = Base64Content,
                                                publicKeysArrayThumb = Array.Empty<string>(), publicKeysArrayBase64 = Array.Empty<string>() });
            Assert.Contains("publicKeysArrayThumb", reply.GetProperty("error").GetString());
        }

        [Fact]
        public async Task MrDecrypt_WithoutAMatchingKey_Fails()
        {
            // This certificate is used only to build the envelope locally, and the agent is
            // expected to report a missing private key for it.
            using var stranger = TestCertificates.CreateRsa("CN=Encrypt Test Stranger");
            using var client = new AgentClient();

            var reply = await client.Call(new { methodName = "MrDecrypt", enc_content = Convert.ToBase64String(Envelope(stranger)) });

            // The category field carries the full type name of the exception, so it is compared
            // with FullName.
            Assert.Equal(typeof(CryptographicException).FullName, reply.GetProperty("category").GetString());
            Assert.Contains("Не найден закрытый ключ", reply.GetProperty("error").GetString());
        }

        [Fact]
        public async Task GetRecipientInfo_NamesEveryRecipient()
        {
            // Envelope identifies recipients by issuer and serial number, which is what
            // GetRecipientInfo is expected to report back.
            using var first = TestCertificates.CreateRsa("CN=Encrypt Test C");
            using var second = TestCertificates.CreateRsa("CN=Encrypt Test D");
            using var client = new AgentClient();

            var reply = await client.Call(new { methodName = "GetRecipientInfo",
                                                base64encryptedContent = Convert.ToBase64String(Envelope(first, second)) });

            var recipients = reply.GetProperty("recipients").EnumerateArray()
                                  .Select(r => (r.GetProperty("serialNumber").GetString(), r.GetProperty("issuer").GetString()));
            // Both sides are sorted by serial number, so the test does not depend on the order in
            // which the reply lists recipients.
            Assert.Equal(new[] { (first.SerialNumber, first.Issuer), (second.SerialNumber, second.Issuer) }.OrderBy(r => r.Item1),
                         recipients.OrderBy(r => r.Item1));
        }

        /// <summary>
        /// With false both certificates are named by thumbprint and with true by serial number; the
        /// unused field of each pair is sent as an empty string.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task EncryptData_ByThumbprintOrSerial_RecipientKeyReadsIt_AndDecryptDataGivesItBack(bool bySerialNumber)
        {
            using var sender = TestCertificates.InstallRsa("CN=Encrypt Test Sender");
            using var recipient = TestCertificates.InstallRsa("CN=Encrypt Test Recipient");
            using var client = new AgentClient();

            var encrypted = await client.Call(new
            {
                methodName = "EncryptData", base64content = Base64Content,
                senderCertificateThumbprint = bySerialNumber ? "" : sender.Thumbprint,
                senderCertificateSerialNumber = bySerialNumber ? sender.Certificate.SerialNumber : "",
                recipientCertificateThumbprint = bySerialNumber ? "" : recipient.Thumbprint,
                recipientCertificateSerialNumber = bySerialNumber ? recipient.Certificate.SerialNumber : ""
            });

            // The ciphertext is first opened outside the agent with the recipient's private key,
            // before the agent is asked to decrypt it.
            Assert.Equal(Content, ReadRaw(encrypted, recipient.Certificate));
            // DecryptData maps the reply's field names onto the request's names and sends both of
            // the sender's identifiers.
            var decrypted = await DecryptData(client, "DecryptData", encrypted, sender, recipient);
            Assert.Equal(Base64Content, decrypted.GetProperty("decryptedData").GetString());
        }

        [Theory]
        [InlineData("base64SessionKey")]
        [InlineData("base64InitializationVector")]
        public async Task DecryptData_WithAWrongSessionKeyOrIv_Fails(string wrongPart)
        {
            using var sender = TestCertificates.InstallRsa("CN=Encrypt Test Sender");
            using var recipient = TestCertificates.InstallRsa("CN=Encrypt Test Recipient");
            using var client = new AgentClient();
            var request = new { methodName = "EncryptData", base64content = Base64Content,
                                senderCertificateThumbprint = sender.Thumbprint, recipientCertificateThumbprint = recipient.Thumbprint };
            // The second call with an identical request must yield a different session key and IV,
            // so that one part can be swapped between replies.
            var encrypted = await client.Call(request);
            var other = await client.Call(request);

            // Only the named part is taken from the other reply. A foreign session key unwraps to
            // a different AES key and a foreign IV changes the nonce, so AES-GCM must reject the
            // tag either way.
            var reply = await DecryptData(client, "DecryptData", encrypted, sender, recipient, wrongPart, other.GetProperty(wrongPart).GetString());

            Assert.Equal(typeof(AuthenticationTagMismatchException).FullName, reply.GetProperty("category").GetString());
        }

        [Fact]
        public async Task EncryptData2_RecipientFromCertificateData_DecryptData2_SenderFromCertificateData()
        {
            using var sender = TestCertificates.InstallRsa("CN=Encrypt Test Sender");
            using var recipient = TestCertificates.InstallRsa("CN=Encrypt Test Recipient");
            using var client = new AgentClient();

            // EncryptData2 takes the recipient as a base64 certificate body under the field
            // base64conrecipientCertificateDatatent, rather than by thumbprint or serial.
            var encrypted = await client.Call(new { methodName = "EncryptData2", base64content = Base64Content,
                                                    senderCertificateThumbprint = sender.Thumbprint,
                                                    base64conrecipientCertificateDatatent = recipient.Base64 });

            Assert.Equal(Content, ReadRaw(encrypted, recipient.Certificate));
            // The same helper serves DecryptData2, which this test expects to take the sender from
            // the certificate data.
            var decrypted = await DecryptData(client, "DecryptData2", encrypted, sender, recipient);
            Assert.Equal(Base64Content, decrypted.GetProperty("decryptedData").GetString());
        }

        [Theory]
        [InlineData("base64sessionKey", "сессионного ключа")]
        [InlineData("base64initializationVector", "вектора инициализации")]
        [InlineData("base64encryptedContent", "Передан пустой контент для расшифровки")]
        public async Task DecryptData_WithAnEmptyPart_FailsWithItsOwnError(string emptyPart, string expectedError)
        {
            using var client = new AgentClient();
            // Every part except the one under test gets the same non-empty base64, so only the
            // empty part can cause the error. The reply must then name that particular part.
            var request = new[] { "base64sessionKey", "base64initializationVector", "base64encryptedContent" }
                          .ToDictionary(k => k, k => k == emptyPart ? "" : "AAAA");
            request["methodName"] = "DecryptData";

            var reply = await client.Call(request);

            // An empty part must be rejected as an ArgumentException before any decryption is
            // tried.
            Assert.Equal(typeof(ArgumentException).FullName, reply.GetProperty("category").GetString());
            Assert.Contains(expectedError, reply.GetProperty("error").GetString());
        }

        /// <summary>
        /// Builds a decrypt request from an EncryptData-style reply. When replacedPart names one of
        /// the reply's fields, replacement is sent in its place. Both the sender's thumbprint and
        /// certificate body are included, so DecryptData and DecryptData2 share this helper.
        /// </summary>
        private static Task<JsonElement> DecryptData(AgentClient client, string method, JsonElement encrypted, TestCertificates sender,
                                                     TestCertificates recipient, string replacedPart = null, string replacement = null)
        {
            // replacedPart is matched against the reply's field names, such as base64SessionKey,
            // not the request's lowercase names.
            string Part(string name) => name == replacedPart ? replacement : encrypted.GetProperty(name).GetString();
            return client.Call(new
            {
                methodName = method, base64encryptedContent = Part("base64EncryptedData"),
                base64sessionKey = Part("base64SessionKey"), base64initializationVector = Part("base64InitializationVector"),
                senderCertificateThumbprint = sender.Thumbprint, senderCertificateData = sender.Base64,
                recipientCertificateThumbprint = recipient.Thumbprint
            });
        }

        /// <summary>
        /// An independent reader of raw encryption: the session key unwrapped with the recipient's key
        /// (RSA-OAEP SHA-256), the data opened with AES-GCM, the tag after the ciphertext.
        /// </summary>
        private static byte[] ReadRaw(JsonElement encrypted, X509Certificate2 recipient)
        {
            using var key = recipient.GetRSAPrivateKey();
            var sessionKey = key.Decrypt(Convert.FromBase64String(encrypted.GetProperty("base64SessionKey").GetString()),
                                         RSAEncryptionPadding.OaepSHA256);
            var data = Convert.FromBase64String(encrypted.GetProperty("base64EncryptedData").GetString());
            // AES-GCM output is as long as its input, and the last 16 bytes hold the tag. For the
            // 33-byte Content the payload is 49 bytes, giving 33 bytes of plaintext.
            var plain = new byte[data.Length - 16];
            // The tag size is fixed at 16 bytes. The constructor throws if the unwrapped session
            // key is not a valid AES key length.
            using var aes = new AesGcm(sessionKey, 16);
            // Decrypt throws AuthenticationTagMismatchException when the tag or IV does not fit,
            // which fails the calling test.
            aes.Decrypt(Convert.FromBase64String(encrypted.GetProperty("base64InitializationVector").GetString()),
                        data.AsSpan(0, plain.Length), data.AsSpan(plain.Length), plain);
            return plain;
        }

        /// <summary>
        /// Encrypts Content locally using only the certificates' public keys, so no private key or
        /// store is involved.
        /// </summary>
        private static byte[] Envelope(params X509Certificate2[] recipients)
        {
            var envelope = new EnvelopedCms(new ContentInfo(Content));
            // IssuerAndSerialNumber identifiers are what GetRecipientInfo_NamesEveryRecipient
            // expects the agent to read back.
            envelope.Encrypt(new CmsRecipientCollection(SubjectIdentifierType.IssuerAndSerialNumber,
                                                        new X509Certificate2Collection(recipients)));
            return envelope.Encode();
        }
    }
}
