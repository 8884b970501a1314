/*
 * Tests the agent's key-container handlers: certificate requests, installing issued certificates,
 * finding, backing up and deleting containers, and signing, encrypting and decrypting with
 * installed keys. A container is a .pem file named by the decoded container name. It sits either
 * in the storage root or in a "slot<number>" folder made by Token, which the agent reports as a
 * token. RequestAndInstall sends a request, has the static test CA issue a certificate with Issue,
 * and installs it. xUnit builds a new instance per test, and Dispose removes what that test
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using JalmevoAgent;
using Xunit;

namespace Agent.Tests
{
    public sealed class ContainerTests : IDisposable
    {
        /// <summary>
        /// Sent as tokenType in every token description and expected back unchanged.
        /// </summary>
        private const uint TokenType = 1;
        /// <summary>
        /// Created once and shared by all tests to issue certificates for the agent's requests.
        /// </summary>
        private static readonly X509Certificate2 Ca = CreateCa();
        private readonly AgentClient _agent = new();
        /// <summary>
        /// Objects to dispose after the test, including installed certificates.
        /// </summary>
        private readonly List<IDisposable> _cleanup = new();
        /// <summary>
        /// Token folders, each deleted with everything inside it.
        /// </summary>
        private readonly List<string> _folders = new();
        /// <summary>
        /// Base64 names of local containers whose .pem files must be removed.
        /// </summary>
        private readonly List<string> _containers = new();

        [Fact]
        public async Task StoragesInfo_ListsLocalStorageAndTokenFolders()
        {
            Token(9101);
            // The request names no token, yet the slot folder created above is listed beside the
            // local storage.
            var storages = (await _agent.Call(new { methodName = "GetStoragesInfo", localCspType = 80 })).GetProperty("storages").EnumerateArray().ToList();

            var local = storages.Single(s => s.GetProperty("name").GetString() == AgentClient.StorageRoot);
            // nameBase64 is the Base64 of the storage path's UTF-8 bytes.
            Assert.Equal(B64(AgentClient.StorageRoot), local.GetProperty("nameBase64").GetString());
            Assert.True(local.GetProperty("hasSpace").GetBoolean());
            Assert.Equal(JsonValueKind.Null, local.GetProperty("tokenInfo").ValueKind);
            // The folder slot9101 appears as a token on slot 9101, with a storage type that
            // differs from the local one.
            var token = storages.Single(s => s.GetProperty("volumeLabel").GetString() == "slot9101");
            Assert.Equal(9101UL, token.GetProperty("tokenInfo").GetProperty("slotId").GetUInt64());
            Assert.Equal(TokenType, token.GetProperty("tokenInfo").GetProperty("tokenType").GetUInt32());
            Assert.NotEqual(local.GetProperty("type").GetInt32(), token.GetProperty("type").GetInt32());
            // An empty token holds no certificate, so its result is null or absent.
            Assert.Null(Text(await FindInToken(Slot(9101)), "result"));
        }

        [Fact]
        public async Task LocalContainer_RequestInstallFindBackupDelete()
        {
            // A local container protected by the password "secret". Its Base64 name decodes to the
            // file name under the storage root.
            var (container, issued) = await RequestAndInstall(null, "secret");
            var name = Encoding.UTF8.GetString(Convert.FromBase64String(container));
            var byThumb = await ByThumb(issued.Thumbprint);
            Assert.Equal(Convert.ToBase64String(issued.RawData), Text(byThumb, "base64Cert"));
            Assert.Equal(AgentClient.StorageRoot, Text(byThumb, "storageName"));

            // A backUpCount of 2 writes name.backup1 and name.backup2 beside the container. A null
            // callbackResult means success.
            Assert.Null(Text(await _agent.Call(new { methodName = "BackupKey", containerNameBase64 = container, backUpCount = 2,
                senderPwd = "secret", responderPwd = "other", localCspType = 80, storeName = "My" }), "callbackResult"));
            // Deleting both copies and then the original removes each .pem file. Dispose later
            // deletes the original again, which File.Delete accepts for a missing file.
            foreach (var copy in new[] { name + ".backup1", name + ".backup2", name })
            {
                Assert.True(File.Exists(Path.Combine(AgentClient.StorageRoot, copy + ".pem")));
                Assert.Null(Text(await Delete(B64(copy)), "result"));
                Assert.False(File.Exists(Path.Combine(AgentClient.StorageRoot, copy + ".pem")));
            }
        }

        [Fact]
        public async Task TokenContainer_RequestInstallFindDelete()
        {
            var folder = Token(9102);
            var tokenInfo = Slot(9102);
            // No password is sent for token containers.
            var (container, issued) = await RequestAndInstall(tokenInfo, null);
            var file = Path.Combine(folder, Encoding.UTF8.GetString(Convert.FromBase64String(container)) + ".pem");
            Assert.True(File.Exists(file));

            // For a token holding a certificate, result is that certificate's NotAfter in
            // round-trip "O" format.
            Assert.Equal(issued.NotAfter.ToString("O"), Text(await FindInToken(tokenInfo), "result"));
            var byThumb = await ByThumb(issued.Thumbprint);
            Assert.Equal(9102UL, byThumb.GetProperty("tokenInfo").GetProperty("slotId").GetUInt64());
            Assert.Equal(Convert.ToBase64String(issued.RawData), Text(byThumb, "base64Cert"));

            // The container name from the request is already Base64, so it is passed unchanged.
            Assert.Null(Text(await Delete(container), "result"));
            Assert.False(File.Exists(file));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task InstalledCertificate_SignsWithMrSign(bool onToken)
        {
            if (onToken) Token(9104);
            var (_, issued) = await RequestAndInstall(onToken ? Slot(9104) : null, null);
            var content = Encoding.UTF8.GetBytes("signed by an installed key");
            var reply = await _agent.Call(new { methodName = "MrSign", cert_thumb = issued.Thumbprint, content = Convert.ToBase64String(content) });

            Assert.False(reply.TryGetProperty("error", out var error), error.ToString());
            var cms = new SignedCms();
            cms.Decode(Convert.FromBase64String(reply.GetProperty("sign_content").GetString()));
            // Passing true checks the signature alone, not the chain up to the test CA.
            cms.CheckSignature(true);
            Assert.Equal(issued.Thumbprint, cms.SignerInfos[0].Certificate.Thumbprint);
            // The content is embedded in the signed message, not detached.
            Assert.Equal(content, cms.ContentInfo.Content);
        }

        [Fact]
        public async Task TokenCertificate_DecryptsAndIsListed()
        {
            Token(9105);
            var (_, issued) = await RequestAndInstall(Slot(9105), null);
            var thumbs = new[] { issued.Thumbprint };

            var content = B64("encrypted for a token's key");
            // Encrypting to the token certificate and then decrypting must give back the original
            // Base64 content.
            var encrypted = await _agent.Call(new { methodName = "MrEncrypt", content, publicKeysArrayThumb = thumbs });
            Assert.Equal(content, Text(await _agent.Call(new { methodName = "MrDecrypt", enc_content = Text(encrypted, "enc_content") }), "dec_content"));

            const string envelope = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><m:Item xmlns:m=\"urn:test\">Книга</m:Item></soap:Body></soap:Envelope>";
            // The token certificate acts as both sender and recipient, and the decrypted envelope
            // must still contain the body element.
            var soap = await _agent.Call(new { methodName = "EncryptSOAP", content = B64(envelope), publicKeysArrayThumb = thumbs, publicKeysArrayThumbSender = thumbs });
            var decrypted = await _agent.Call(new { methodName = "DecryptSoapMy", content = Text(soap, "enc_content") });
            Assert.Contains("<m:Item xmlns:m=\"urn:test\">Книга</m:Item>", Encoding.UTF8.GetString(Convert.FromBase64String(Text(decrypted, "dec_content"))));

            // LoadAllCerts lists the token certificate together with its slot and token type.
            var listed = (await _agent.Call(new { methodName = "LoadAllCerts", ServerTime = 0L })).GetProperty("certs").EnumerateArray()
                                                                                                  .Single(c => Text(c, "thumb") == issued.Thumbprint);
            Assert.Equal(9105UL, listed.GetProperty("tokenInfo").GetProperty("slotId").GetUInt64());
            Assert.Equal(TokenType, listed.GetProperty("tokenInfo").GetProperty("tokenType").GetUInt32());
        }

        [Fact]
        public async Task Request_SignedBySelectedCertificateOnlyWhenAsked()
        {
            using var signer = TestCertificates.InstallRsa("CN=Container Request Signer");
            // With signRequest true, the PKCS#10 request is wrapped in a CMS message signed by the
            // selected certificate.
            var reply = await _agent.Call(new { methodName = "CreateCertificateRequest", DN = "CN=Signed Request",
                                                selectedThumb = signer.Thumbprint, signRequest = true });

            Assert.False(reply.TryGetProperty("error", out var error), error.ToString());
            // Recorded so that Dispose deletes this container's file.
            _containers.Add(Text(reply, "containerName"));
            var cms = new SignedCms();
            cms.Decode(Convert.FromBase64String(reply.GetProperty("bdrequest").GetString()));
            cms.CheckSignature(true);
            Assert.Equal(signer.Thumbprint, cms.SignerInfos[0].Certificate.Thumbprint);
            // The signed content is the request itself.
            Assert.Equal("CN=Signed Request", CertificateRequest.LoadSigningRequest(cms.ContentInfo.Content, HashAlgorithmName.SHA256).SubjectName.Name);
            Assert.False(reply.GetProperty("certExpired").GetBoolean());

            Token(9106);
            // With signRequest false, the reply is the bare request even though a thumbprint is
            // given. The slot folder made by Token is deleted in Dispose.
            var unsigned = await _agent.Call(new { methodName = "CreateCertificateRequest", DN = "CN=Unsigned Token Request",
                                                   selectedThumb = signer.Thumbprint, signRequest = false, tokenInfo = Slot(9106) });
            Assert.Equal("CN=Unsigned Token Request", CertificateRequest.LoadSigningRequest(Convert.FromBase64String(Text(unsigned, "bdrequest")),
                                                                                             HashAlgorithmName.SHA256).SubjectName.Name);
        }

        [Fact]
        public async Task ErrorPaths_ReportTheReason()
        {
            var request = await _agent.Call(new { methodName = "CreateCertificateRequest", DN = "CN=Errors", pwd = "right" });
            var container = request.GetProperty("containerName").GetString();
            _containers.Add(container);
            using var issued = Issue(request.GetProperty("bdrequest").GetString());
            // A wrong password gets a message about the password. A certificate whose key doesn't
            // belong to the container gets a does-not-match message.
            Assert.Contains("парол", Text(await Install(container, issued, "wrong", null), "callbackResult"));
            using var foreign = TestCertificates.CreateRsa("CN=Foreign");
            Assert.Contains("не соответствует", Text(await Install(container, foreign, "right", null), "callbackResult"));

            var unknown = B64("no-such-container");
            // For a container that doesn't exist, BackupKey and delete answer with a message in
            // their result fields instead of an error reply.
            Assert.NotEmpty(Text(await _agent.Call(new { methodName = "BackupKey", containerNameBase64 = unknown, backUpCount = 1 }), "callbackResult"));
            Assert.NotEmpty(Text(await Delete(unknown), "result"));
            // An empty name gives an error about the container name, and a missing tokenInfo also
            // gives an error.
            Assert.Contains("имени контейнера", Text(await Delete(""), "error"));
            Assert.NotNull(Text(await FindInToken(null), "error"));

            // A public-only copy in the store gives the agent no key, so the lookup by thumbprint
            // fails.
            var keyless = TestCertificates.Install(X509CertificateLoader.LoadCertificate(foreign.RawData));
            _cleanup.Add(keyless);
            Assert.NotNull(Text(await ByThumb(keyless.Thumbprint), "error"));
        }

        [Fact]
        public async Task TokenPin_AskedOfTheClientOverWebSocket()
        {
            // The pin file holds 4321, which is the PIN this token expects.
            Token(9103, "4321");
            var lockFile = Path.Combine(Path.GetTempPath(), $"containers-{Guid.NewGuid()}.lock");
            // A real host is needed because the PIN prompt travels to the client over the
            // WebSocket. Its lock file is deleted in the finally block.
            var app = Program.Start(new[] { "--urls", "http://127.0.0.1:0", "--Agent:LockFile=" + lockFile,
                                            "--TxCrossCrypto:StorageRoot=" + AgentClient.StorageRoot });
            try
            {
                using var socket = new ClientWebSocket();
                await socket.ConnectAsync(new Uri(app.Urls.First().Replace("http://", "ws://")), default);
                var request = JsonSerializer.Serialize(new { methodName = "CreateCertificateRequest", DN = "CN=Pin Test", tokenInfo = Slot(9103) });
                // Before the client declares PIN input support, a request to a PIN-protected token
                // fails with a PIN error.
                Assert.Contains("ПИН", Text(await Ask(socket, request), "error"));
                Assert.Equal("OK", Text(await Ask(socket, "{\"methodName\":\"ClientSidePinInputSupport\",\"clientPinInputSupported\":true}"), "textResponse"));

                // Now the request is answered with a prompt: no wrong input yet, and 3 of 3 tries
                // left.
                AssertPrompt(await Ask(socket, request), false, 3);
                // The wrong PIN 0000 brings a second prompt that marks the wrong input and leaves
                // 2 tries. The right PIN then completes the request.
                AssertPrompt(await Ask(socket, "{\"pinResponse\":\"0000\"}"), true, 2);
                Assert.NotEmpty(Text(await Ask(socket, "{\"pinResponse\":\"4321\"}"), "bdrequest"));

                AssertPrompt(await Ask(socket, request), false, 3);
                // Cancelling brings an error reply, and a second error message follows without
                // anything being sent.
                Assert.NotNull(Text(await Ask(socket, "{\"userCancelled\":true}"), "error"));
                Assert.NotNull(Text(await Receive(socket), "error"));
            }
            finally
            {
                await app.StopAsync();
                await app.DisposeAsync();
                File.Delete(lockFile);
            }
        }

        public void Dispose()
        {
            // Tracked objects are disposed first. Then token folders go with their containers,
            // then local container files, and last the client.
            _cleanup.ForEach(c => c.Dispose());
            _folders.ForEach(t => Directory.Delete(t, true));
            _containers.ForEach(c => File.Delete(Path.Combine(AgentClient.StorageRoot, Encoding.UTF8.GetString(Convert.FromBase64String(c)) + ".pem")));
            _agent.Dispose();
        }

        /// <summary>
        /// A request with every part checked on the certificate the test's CA issues for it, then its install.
        /// </summary>
        private async Task<(string Container, X509Certificate2 Issued)> RequestAndInstall(object tokenInfo, string password)
        {
            // EKU OIDs are separated by semicolons, and alternative names come as name-value
            // pairs. storageName is sent only for a local container and tokenInfo only for a token
            // one.
            var request = await _agent.Call(new
            {
                methodName = "CreateCertificateRequest", DN = "CN=Container Test, O=Agent", EKU = "1.3.6.1.5.5.7.3.2;1.3.6.1.5.5.7.3.4",
                altNames = new[] { new { name = "dns", value = "host.example.org" }, new { name = "ip", value = "127.0.0.1" } },
                pwd = password, months = 12, localProvider = 80, identificationKind = 0, exportedKey = true,
                storageName = tokenInfo == null ? AgentClient.StorageRoot : null, tokenInfo
            });
            // For a local container, the reply echoes the storage root in Base64.
            if (tokenInfo == null) Assert.Equal(B64(AgentClient.StorageRoot), Text(request, "storageNameBase64"));
            var issued = Issue(request.GetProperty("bdrequest").GetString());
            // Local certificates are installed into the store and tracked for disposal; token ones
            // are only disposed.
            _cleanup.Add(tokenInfo == null ? TestCertificates.Install(issued) : issued);
            Assert.Equal("CN=Container Test, O=Agent", issued.Subject);
            // The issued certificate carries the subject, both EKU OIDs and the DNS and IP names,
            // which shows the request carried them.
            Assert.Equal(new[] { "1.3.6.1.5.5.7.3.2", "1.3.6.1.5.5.7.3.4" },
                         issued.Extensions.OfType<X509EnhancedKeyUsageExtension>().Single().EnhancedKeyUsages.Cast<Oid>().Select(o => o.Value));
            var altNames = issued.Extensions.OfType<X509SubjectAlternativeNameExtension>().Single();
            Assert.Equal("host.example.org", altNames.EnumerateDnsNames().Single());
            Assert.Equal("127.0.0.1", altNames.EnumerateIPAddresses().Single().ToString());

            var container = request.GetProperty("containerName").GetString();
            // Token containers need no entry here, because their folder is deleted.
            if (tokenInfo == null) _containers.Add(container);
            Assert.Null(Text(await Install(container, issued, password, tokenInfo), "callbackResult"));
            return (container, issued);
        }

        private Task<JsonElement> Install(string container, X509Certificate2 certificate, string password, object tokenInfo) =>
            _agent.Call(new { methodName = "InstallCertificate", containerNameBase64 = container,
                              base64Cert = Convert.ToBase64String(certificate.RawData), pwd = password, localCspType = 80, tokenInfo });

        private Task<JsonElement> Delete(string container) =>
            _agent.Call(new { methodName = "DeleteContainerFromCsp", localCspType = 80, containerName = container });

        private Task<JsonElement> ByThumb(string thumbprint) => _agent.Call(new { methodName = "GetCertificateByThumb", selectedThumb = thumbprint });

        private Task<JsonElement> FindInToken(object tokenInfo) => _agent.Call(new { methodName = "FindExistingCertificateInToken", tokenInfo });

        /// <summary>
        /// Serializes as {"slotId": n, "tokenType": 1}.
        /// </summary>
        private static object Slot(ulong slotId) => new { slotId, tokenType = TokenType };

        /// <summary>
        /// Creates the slot&lt;number&gt; folder under the storage root. When a PIN is given, it is
        /// written with a trailing newline to a file named pin.
        /// </summary>
        private string Token(ulong slot, string pin = null)
        {
            var folder = Path.Combine(AgentClient.StorageRoot, "slot" + slot);
            Directory.CreateDirectory(folder);
            _folders.Add(folder);
            if (pin != null) File.WriteAllText(Path.Combine(folder, "pin"), pin + "\n");
            return folder;
        }

        /// <summary>
        /// The certificate the test's CA issues for the request (its signature checked on loading).
        /// </summary>
        private static X509Certificate2 Issue(string base64Request)
        {
            // UnsafeLoadCertificateExtensions loads the request's extensions, so Create copies the
            // EKU and subject alternative names into the issued certificate. The Pkcs1 padding
            // argument means an RSA request is expected.
            var request = CertificateRequest.LoadSigningRequest(Convert.FromBase64String(base64Request), HashAlgorithmName.SHA256,
                                                                CertificateRequestLoadOptions.UnsafeLoadCertificateExtensions,
                                                                RSASignaturePadding.Pkcs1);
            // Valid from yesterday for a year, with a random 8-byte serial.
            return request.Create(Ca, DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1), RandomNumberGenerator.GetBytes(8));
        }

        private static X509Certificate2 CreateCa()
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=Container Test CA", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            // Marks the certificate as a CA so that it can issue the others.
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-2), DateTimeOffset.Now.AddYears(2));
        }

        private static void AssertPrompt(JsonElement prompt, bool wrongLastInput, int triesLeft)
        {
            // Every prompt must allow 3 tries in all and give a positive maximum PIN length.
            Assert.Equal((wrongLastInput, triesLeft, 3), (prompt.GetProperty("wrongLastInput").GetBoolean(),
                         prompt.GetProperty("inputTryLeft").GetInt32(), prompt.GetProperty("maxTryCount").GetInt32()));
            Assert.True(prompt.GetProperty("maxPinLen").GetUInt32() > 0);
        }

        private static async Task<JsonElement> Ask(ClientWebSocket socket, string message)
        {
            await socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, default);
            return await Receive(socket);
        }

        private static async Task<JsonElement> Receive(ClientWebSocket socket)
        {
            // Collects frames in a 1 MiB buffer, each receive appending at the current length
            // until EndOfMessage. The whole message is then parsed.
            var buffer = new byte[1 << 20];
            var length = 0;
            ValueWebSocketReceiveResult result;
            do length += (result = await socket.ReceiveAsync(buffer.AsMemory(length), default)).Count;
            while (!result.EndOfMessage);
            return JsonDocument.Parse(buffer.AsMemory(0, length)).RootElement;
        }

        private static string Text(JsonElement reply, string name) =>
            reply.TryGetProperty(name, out var value) && value.ValueKind == JsonValueKind.String ? value.GetString() : null;

        /// <summary>
        /// Base64 of the text's UTF-8 bytes.
        /// </summary>
        private static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
    }
}
