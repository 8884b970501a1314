/*
 * Drives the agent through its JSON method calls for XML and SOAP signing, signature checking,
 * encryption and decryption, and checks the results on their own terms with SignedXml and
 * EncryptedXml. Each test installs throwaway certificates with TestCertificates, sends UTF-8
 * content as base64 through AgentClient, and decodes the reply field into a document loaded with
 * whitespace preserved. Signing tests then change the item text to show the signature no longer
 * holds. Encryption tests compare the decrypted text with the exact input string. Further tests
 * check the error category and message for empty content and an error reply for a bad signer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using Xunit;

namespace Agent.Tests
{
    /// <summary>
    /// XML and SOAP signing, checking, encryption and decryption through the agent, the results read
    /// back with SignedXml and EncryptedXml.
    /// </summary>
    public class XmlSoapTests
    {
        private const string WsseNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private const string WsuNs = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// Decrypted output is compared with this exact string, so its whitespace and non-ASCII
        /// text both have to survive the UTF-8 base64 round trip.
        /// </summary>
        private const string Document = "<order xmlns=\"urn:test\">\n  <item count=\"2\">Книга</item>\n</order>";

        private const string Envelope = "<soap:Envelope xmlns:soap=\"" + SoapNs + "\">\n  <soap:Body>\n"
                                        + "    <m:Order xmlns:m=\"urn:test\"><m:Item>Книга</m:Item></m:Order>\n  </soap:Body>\n</soap:Envelope>";

        [Fact]
        public async Task SignXml_EnvelopedSignatureOverTheDocument()
        {
            using var cert = TestCertificates.InstallRsa("CN=Xml Signer");
            using var agent = new AgentClient();

            // Property names of the anonymous object become the JSON field names the agent reads;
            // cert_thumb names the installed signing certificate.
            var reply = await agent.Call(new { methodName = "SignXML", contentB64 = B64(Document), cert_thumb = cert.Thumbprint });

            var signed = Load(FromB64(reply.GetProperty("sign_content").GetString()));
            Assert.True(Check(signed, cert.Certificate));
            // KeyInfo must hold exactly one X509Data, and its first certificate must be the
            // signer's.
            var keyInfo = Assert.Single(SignedXmlOf(signed).KeyInfo.OfType<KeyInfoX509Data>());
            Assert.Equal(cert.Thumbprint, Assert.IsType<X509Certificate2>(keyInfo.Certificates[0]).Thumbprint);
            // Changing the element text after signing must make the check fail, which shows the
            // reference covers the document content.
            signed.GetElementsByTagName("item", "urn:test")[0].InnerText = "Журнал";
            Assert.False(Check(signed, cert.Certificate));
        }

        [Fact]
        public async Task SignSoap_OneSecurityHeaderSignaturePerSigner()
        {
            using var first = TestCertificates.InstallRsa("CN=Soap Signer 1");
            using var second = TestCertificates.InstallRsa("CN=Soap Signer 2");
            using var agent = new AgentClient();

            var signed = Load(FromB64((await SignSoap(agent, first.Thumbprint, second.Thumbprint)).GetProperty("sign_content").GetString()));

            var headers = signed.GetElementsByTagName("Security", WsseNs).Cast<XmlElement>().ToList();
            // There is one Security header per signer, in the order given, each marked by its
            // soap:actor attribute.
            Assert.Equal(new[] { "actor-1", "actor-2" }, headers.Select(h => h.GetAttribute("actor", SoapNs)));
            // Zip pairs each header, in document order, with its signer and the signature Id that
            // SignSoap asked for.
            foreach (var (header, cert, id) in headers.Zip(new[] { first, second }, new[] { "sig-1", "sig-2" }))
            {
                var signature = (XmlElement)header.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0];
                Assert.Equal(id, signature.GetAttribute("Id"));
                var token = header.GetElementsByTagName("BinarySecurityToken", WsseNs)[0].InnerText;
                Assert.Equal(cert.Certificate.RawData, Convert.FromBase64String(token));
                // The reference points at a wsu:Id, which the subclass can resolve.
                var signedXml = new WsuSignedXml(signed);
                signedXml.LoadXml(signature);
                Assert.True(signedXml.CheckSignature(cert.Certificate, true));
                // The single reference URI, such as "#x", loses its '#' and must resolve to
                // soap:Body.
                var body = signedXml.GetIdElement(signed, signedXml.SignedInfo.References.Cast<Reference>().Single().Uri.TrimStart('#'));
                Assert.Equal(("Body", SoapNs), (body.LocalName, body.NamespaceURI));
            }
        }

        [Fact]
        public async Task VerifySignatureSoap_ChecksEverySignature()
        {
            using var first = TestCertificates.InstallRsa("CN=Soap Signer 1");
            using var second = TestCertificates.InstallRsa("CN=Soap Signer 2");
            using var agent = new AgentClient();
            var signed = FromB64((await SignSoap(agent, first.Thumbprint, second.Thumbprint)).GetProperty("sign_content").GetString());

            var reply = await agent.Call(new { methodName = "VerifySignatureSOAP", contentB64 = B64(signed) });
            // The error element's text is the assertion message, so a failure shows the agent's
            // own error.
            Assert.False(reply.TryGetProperty("error", out var error), error.ToString());
            Assert.True(reply.GetProperty("isSignOK").GetBoolean());
            Assert.Equal(2, reply.GetProperty("sgnsCount").GetInt32());
            // sgnsInfo lists the signer thumbprints in signing order.
            Assert.Equal(new[] { first.Thumbprint, second.Thumbprint },
                         reply.GetProperty("sgnsInfo").EnumerateArray().Select(s => s.GetProperty("sgnCertThumb").GetString()));
            Assert.All(reply.GetProperty("sgnsInfo").EnumerateArray(), s => Assert.True(s.GetProperty("sgnValid").GetBoolean()));

            // The item text is changed inside the already signed envelope text, so the check must
            // report isSignOK false.
            var changed = await agent.Call(new { methodName = "VerifySignatureSOAP", contentB64 = B64(signed.Replace("Книга", "Журнал")) });
            Assert.False(changed.GetProperty("isSignOK").GetBoolean());
        }

        [Theory]
        [InlineData("publicKeysArrayThumb")]
        [InlineData("publicKeysArrayBase64")]
        public async Task EncryptXml_DocumentDecryptsWithTheKey(string listName)
        {
            using var cert = TestCertificates.InstallRsa("CN=Xml Recipient");
            using var agent = new AgentClient();
            // One case names the recipient by thumbprint, the other passes the whole certificate
            // as base64.
            var key = listName == "publicKeysArrayThumb" ? cert.Thumbprint : cert.Base64;

            // A dictionary is used because the field name varies per case, which an anonymous type
            // cannot express.
            var reply = await agent.Call(new Dictionary<string, object> { ["methodName"] = "EncryptXML", ["content"] = B64(Document), [listName] = new[] { key } });

            var encrypted = FromB64(reply.GetProperty("enc_content").GetString());
            Assert.DoesNotContain("Книга", encrypted);
            Assert.Equal(Document, Decrypt(encrypted));
        }

        [Fact]
        public async Task EncryptSoap_BodyEncryptedAndDecryptedBack()
        {
            using var recipient = TestCertificates.InstallRsa("CN=Soap Recipient");
            using var sender = TestCertificates.InstallRsa("CN=Soap Sender");
            using var agent = new AgentClient();

            // The recipient is given as certificate base64 and the sender as a thumbprint list.
            var reply = await agent.Call(new { methodName = "EncryptSOAP", content = B64(Envelope), publicKeysArrayBase64 = new[] { recipient.Base64 },
                                               publicKeysArrayThumbSender = new[] { sender.Thumbprint } });

            var encContent = reply.GetProperty("enc_content").GetString();
            var body = (XmlElement)Load(FromB64(encContent)).GetElementsByTagName("Body", SoapNs)[0];
            // Load preserves whitespace, so FirstChild would be the whitespace text node if it
            // were left. This only passes when EncryptedData is the first node directly inside
            // Body.
            Assert.Equal(("EncryptedData", EncryptedXml.XmlEncNamespaceUrl),
                         (body.FirstChild?.LocalName, body.FirstChild?.NamespaceURI));
            Assert.Equal(Envelope, Decrypt(FromB64(encContent)));

            // encContent goes back unchanged, so the agent must accept its own base64 output.
            var decrypted = await agent.Call(new { methodName = "DecryptSOAP", content = encContent, publicKeysArrayThumb = new[] { recipient.Thumbprint } });
            Assert.Equal(Envelope, FromB64(decrypted.GetProperty("dec_content").GetString()));
            // No key list is sent here, and the envelope must still come back exactly.
            var decryptedMy = await agent.Call(new { methodName = "DecryptSoapMy", content = encContent });
            Assert.Equal(Envelope, FromB64(decryptedMy.GetProperty("dec_content").GetString()));
        }

        /// <summary>
        /// Each request has empty content. The category is the exception type the reply reports:
        /// System.Exception for SignXML and ArgumentException for the rest.
        /// </summary>
        [Theory]
        [InlineData("{\"methodName\":\"SignXML\",\"contentB64\":\"\",\"cert_thumb\":\"00\"}", "System.Exception")]
        [InlineData("{\"methodName\":\"SignSoap\",\"contentB64\":\"\",\"xml_signers\":\"{}\"}", "System.ArgumentException")]
        [InlineData("{\"methodName\":\"VerifySignatureSOAP\",\"contentB64\":\"\"}", "System.ArgumentException")]
        [InlineData("{\"methodName\":\"EncryptXML\",\"content\":\"\"}", "System.ArgumentException")]
        [InlineData("{\"methodName\":\"EncryptSOAP\",\"content\":\"\"}", "System.ArgumentException")]
        [InlineData("{\"methodName\":\"DecryptSOAP\",\"content\":\"\"}", "System.ArgumentException")]
        [InlineData("{\"methodName\":\"DecryptSoapMy\",\"content\":\"\"}", "System.ArgumentException")]
        public async Task EmptyContent_HandlerError(string request, string category)
        {
            using var agent = new AgentClient();
            // CallRaw takes the prebuilt JSON text as is and returns the reply text, parsed here.
            var reply = JsonDocument.Parse(await agent.CallRaw(request)).RootElement;
            Assert.Equal(category, reply.GetProperty("category").GetString());
            // The error message must contain the given word.
            Assert.Contains("контент", reply.GetProperty("error").GetString());
        }

        [Fact]
        public async Task SignSoap_UnknownSigner_ErrorReply()
        {
            using var cert = TestCertificates.InstallRsa("CN=Soap Signer 1");
            using var agent = new AgentClient();
            // The second thumbprint is the real one with its first two characters replaced by
            // "00".
            var reply = await SignSoap(agent, cert.Thumbprint, "00" + cert.Thumbprint.Substring(2));
            Assert.True(reply.TryGetProperty("error", out _));
            // An error reply carries no sign_content, so one bad signer leaves no partly signed
            // output.
            Assert.False(reply.TryGetProperty("sign_content", out _));
        }

        private static Task<JsonElement> SignSoap(AgentClient agent, string firstThumb, string secondThumb)
        {
            // xml_signers is sent as a JSON string that itself holds an object with an xml_signers
            // array, not as a nested JSON value.
            var signers = JsonSerializer.Serialize(new
            {
                xml_signers = new[] { new { thumb = firstThumb, actor = "actor-1", id = "sig-1" }, new { thumb = secondThumb, actor = "actor-2", id = "sig-2" } }
            });
            return agent.Call(new { methodName = "SignSoap", contentB64 = B64(Envelope), xml_signers = signers });
        }

        private static SignedXml SignedXmlOf(XmlDocument document)
        {
            var signedXml = new SignedXml(document);
            // Only the first ds:Signature in the document is loaded.
            signedXml.LoadXml((XmlElement)document.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            return signedXml;
        }

        /// <summary>
        /// Passing true checks only the signature against the certificate's key and skips chain
        /// validation, so a self-signed certificate passes.
        /// </summary>
        private static bool Check(XmlDocument document, X509Certificate2 cert) => SignedXmlOf(document).CheckSignature(cert, true);

        /// <summary>
        /// Decrypts the document by EncryptedXml's own key resolution (the certificate in the store).
        /// </summary>
        private static string Decrypt(string xml)
        {
            var document = Load(xml);
            // DecryptDocument replaces each EncryptedData element in place.
            new EncryptedXml(document).DecryptDocument();
            return document.OuterXml;
        }

        private static XmlDocument Load(string xml)
        {
            // Preserved whitespace keeps digests and exact string comparisons matching the agent's
            // output.
            var document = new XmlDocument { PreserveWhitespace = true };
            document.LoadXml(xml);
            return document;
        }

        private static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        private static string FromB64(string base64) => Encoding.UTF8.GetString(Convert.FromBase64String(base64));

        /// <summary>
        /// SignedXml that also finds the elements a reference names by wsu:Id.
        /// </summary>
        private class WsuSignedXml : SignedXml
        {
            public WsuSignedXml(XmlDocument document) : base(document)
            {
            }

            /// <summary>
            /// The base lookup is tried first. Otherwise every element is scanned for a wsu:Id
            /// equal to idValue. SingleOrDefault returns null when none match and throws when two
            /// elements share the value.
            /// </summary>
            public override XmlElement GetIdElement(XmlDocument document, string idValue) =>
                base.GetIdElement(document, idValue)
                ?? document.GetElementsByTagName("*").Cast<XmlElement>().SingleOrDefault(e => e.GetAttribute("Id", WsuNs) == idValue);
        }
    }
}
