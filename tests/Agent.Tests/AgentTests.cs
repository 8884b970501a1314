/*
 * Tests the agent end to end. One test starts the real host with Program.Start and talks to it
 * over a WebSocket; the others send requests through AgentClient and read the JSON replies. The
 * checks cover case-insensitive routing, the fallback of unknown methods to the file-driven
 * emulator, and handler exceptions that become error replies and are counted. They also cover stub
 * handlers and the switch of the PIN callback to the client.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using JalmevoAgent;
using JalmevoAgent.Services;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using StatInfo.Interfaces.Enums;
using StatInfo.Interfaces.Services;
using TA.TxCrossCrypto.Interfaces;
using Transport.Interfaces;
using Xunit;

namespace Agent.Tests
{
    /// <summary>
    /// The start, routing, the emulator, errors and the handlers that need no crypto.
    /// </summary>
    public class AgentTests
    {
        /// <summary>
        /// Every version reply must carry this value, which is read from the assembly that contains
        /// AgentServices.
        /// </summary>
        private static readonly string AgentVersion = typeof(AgentServices).Assembly.GetName().Version!.ToString();

        [Fact]
        public async Task StartedAgentAnswersOverWebSocketAndHoldsItsLock()
        {
            var lockFile = Path.Combine(Path.GetTempPath(), "agent-ws-" + Guid.NewGuid() + ".lock");
            // Port 0 lets the host pick a free port, so the address is read back from app.Urls.
            // The lock file name is unique per run.
            string[] args = { "--urls", "http://127.0.0.1:0", "--Agent:LockFile=" + lockFile,
                              "--TxCrossCrypto:StorageRoot=" + AgentClient.StorageRoot };
            var app = Program.Start(args);
            try
            {
                // A second start with the same lock file must return null while the first host
                // holds it.
                Assert.Null(Program.Start(args));
                using var socket = new ClientWebSocket();
                // Replacing http with ws gives the WebSocket address of the bound port.
                await socket.ConnectAsync(new Uri(app.Urls.First().Replace("http", "ws") + "/"), CancellationToken.None);

                Assert.Equal(AgentVersion, (await Exchange(socket, "{\"methodName\":\"GetVersion\"}")).GetProperty("version").GetString());
                var notJson = await Exchange(socket, "not json");
                // Text that isn't JSON still gets a reply, and its category is the parser
                // exception's type name.
                Assert.Equal("System.Text.Json.JsonException", notJson.GetProperty("category").GetString());
                var noMethod = await Exchange(socket, "{}");
                Assert.Equal("Не были переданы названия методов!", noMethod.GetProperty("error").GetString());
                Assert.Equal(1, (await Exchange(socket, "{\"methodName\":\"TokenInitialize\"}")).GetProperty("result").GetInt32());
            }
            finally
            {
                await app.StopAsync();
                await app.DisposeAsync();
            }
        }

        [Fact]
        public async Task MethodNamesAreRoutedInAnyCaseAndVersionsAreTheAgents()
        {
            using var client = new AgentClient();
            // Lower-case and upper-case spellings reach the same handlers. GetVersion reports the
            // version under "version", and GetExtVersion reports it under "result".
            Assert.Equal(AgentVersion, (await client.Call(new { methodName = "getversion" })).GetProperty("version").GetString());
            Assert.Equal(AgentVersion, (await client.Call(new { methodName = "GETEXTVERSION" })).GetProperty("result").GetString());
        }

        [Fact]
        public async Task UnclaimedMethodsGoToTheEmulator()
        {
            // The emulator reads its entries from this file in the output directory. The test
            // rewrites it and restores the shipped text in the finally block, so later tests see
            // the original data.
            var path = Path.Combine(AppContext.BaseDirectory, "emulatorData.json");
            var shipped = await File.ReadAllTextAsync(path);
            using var client = new AgentClient();
            try
            {
                var noEntry = await client.Call(new { methodName = "Unknown1" });
                // When there is no entry, the error names the method in square brackets.
                Assert.Contains("[Unknown1]", noEntry.GetProperty("error").GetString());

                var request = "{\"methodName\":\"Unknown1\",\"a\":1}";
                // With needCompareInputData set, an entry answers only a request whose text equals
                // its input.
                await File.WriteAllTextAsync(path, JsonSerializer.Serialize(new
                {
                    needCompareInputData = true,
                    methodInfo = new[] { new { name = "Unknown1", input = request, output = "{\"x\":2}" } }
                }));
                // The raw reply is a JSON string that holds the stored output, so deserializing it
                // as a string yields {"x":2}.
                Assert.Equal("{\"x\":2}", JsonSerializer.Deserialize<string>(await client.CallRaw(request)));
                // Changing "a" from 1 to 2 breaks the input match and produces an error reply.
                var different = await client.CallRaw("{\"methodName\":\"Unknown1\",\"a\":2}");
                Assert.Contains("\"error\"", different);
            }
            finally
            {
                await File.WriteAllTextAsync(path, shipped);
            }
        }

        [Fact]
        public async Task HandlerExceptionBecomesErrorReplyAndIsCounted()
        {
            using var client = new AgentClient();
            // MrSign with only content fails inside the handler. The reply carries the exception's
            // full type name as category and the details in errorInfo.
            var reply = await client.Call(new { methodName = "MrSign", content = "AAAA" });
            Assert.Equal(typeof(ArgumentException).FullName, reply.GetProperty("category").GetString());
            Assert.Contains("test-trace", reply.GetProperty("errorInfo").GetString());

            await client.Call(new { methodName = "GetVersion" });
            // The concrete collector is needed for Count. Counts are kept under lower-case method
            // names, one per call, so this client's collector shows exactly one error and one
            // success.
            var statistics = (StatisticsCollector)client.Services.GetRequiredService<IStatisticsCollector>();
            Assert.Equal(1, statistics.Count("mrsign", MethodCallResultType.Error));
            Assert.Equal(1, statistics.Count("getversion", MethodCallResultType.Success));
        }

        [Theory]
        [InlineData("TokenSign")]
        [InlineData("GetHashObject")]
        public async Task UnsupportedTokenMethodsAnswerNotSupported(string method)
        {
            using var client = new AgentClient();
            var reply = await client.Call(new { methodName = method });
            // These token methods answer with an error that names the method.
            Assert.Contains(method, reply.GetProperty("error").GetString());
        }

        [Fact]
        public async Task TokenStubsAndPlatformHandlersAnswer()
        {
            using var client = new AgentClient();
            // The stubs report no token certificates and no installed service. Launching as
            // administrator fails with a reason that mentions Linux.
            Assert.Equal(0, (await client.Call(new { methodName = "TokenGetCertificates" })).GetProperty("certificates").GetArrayLength());
            Assert.False((await client.Call(new { methodName = "CheckDoclinerService" })).GetProperty("serviceInstalled").GetBoolean());
            var launch = await client.Call(new { methodName = "TryLaunchAsAdmin" });
            Assert.False(launch.GetProperty("success").GetBoolean());
            Assert.Contains("Linux", launch.GetProperty("reason").GetString());
        }

        [Fact]
        public async Task ClientPinSupportSwitchesTheCallbackToTheClient()
        {
            using var client = new AgentClient();
            var callback = client.Services.GetRequiredService<ICrossCryptoCallback>();
            // Each registered password handler gets a connection that always answers pinResponse
            // 1234, so a PIN asked of the client comes back without a real client.
            foreach (var handler in client.Services.GetServices<IPasswordHandler>())
                handler.AddHandler(new AnsweringSocket("{\"pinResponse\":\"1234\"}"));

            var unsupported = await client.Call(new { methodName = "ClientSidePinInputSupport", clientPinInputSupported = false });
            Assert.Equal("Unsupported", unsupported.GetProperty("textResponse").GetString());
            // Until the client declares support, the callback returns no PIN.
            Assert.Null(callback.GetPin("token", 8, 3, 3, false));

            var ok = await client.Call(new { methodName = "ClientSidePinInputSupport", clientPinInputSupported = true });
            Assert.Equal("OK", ok.GetProperty("textResponse").GetString());
            // Once support is declared, the PIN comes from the handler's connection.
            Assert.Equal("1234", callback.GetPin("token", 8, 3, 3, false));

            // A ClientPinInput request echoes its pinResponse.
            var echo = await client.Call(new { methodName = "ClientPinInput", pinResponse = "42" });
            Assert.Equal("42", echo.GetProperty("pinResponse").GetString());
        }

        /// <summary>
        /// Sends one text frame, then parses the bytes of a single receive, up to 65536, as the
        /// reply.
        /// </summary>
        private static async Task<JsonElement> Exchange(ClientWebSocket socket, string message)
        {
            await socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None);
            var buffer = new byte[65536];
            var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
            return JsonDocument.Parse(Encoding.UTF8.GetString(buffer, 0, result.Count)).RootElement;
        }

        /// <summary>
        /// A client connection that answers every request with the same message.
        /// </summary>
        private sealed class AnsweringSocket : IWebSocketHandler
        {
            /// <summary>
            /// Every ReceiveMessage returns this message, and sent messages are discarded.
            /// </summary>
            private readonly string _answer;

            public AnsweringSocket(string answer) => _answer = answer;

            public Task SendMessage(string message) => Task.CompletedTask;

            public Task<string> ReceiveMessage() => Task.FromResult(_answer);
        }
    }
}
