/*
 * Builds the agent's service container from an in-memory configuration, opens one scope and
 * resolves the processor from it, so tests drive the agent through JSON strings. Call serializes
 * the request object, sends it through CallRaw to Processor.Process and parses the returned
 * TextResult. The assembly attribute makes xUnit run test collections one after another.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using JalmevoAgent;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Agent.Tests
{
    /// <summary>
    /// The agent's own wiring with one connection scope: requests in, JSON replies out.
    /// </summary>
    public sealed class AgentClient : IDisposable
    {
        /// <summary>
        /// The process id keeps separate test processes on one machine in separate folders; being
        /// static, it is shared by every AgentClient in this process.
        /// </summary>
        public static readonly string StorageRoot = Path.Combine(Path.GetTempPath(), "agent-tests-" + Environment.ProcessId);

        private readonly ServiceProvider _provider;
        private readonly IServiceScope _scope;

        public AgentClient()
        {
            // Points the crypto storage root at StorageRoot; the lock file path is fixed, so every
            // test process uses the same one.
            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["TxCrossCrypto:StorageRoot"] = StorageRoot,
                    ["Agent:LockFile"] = Path.Combine(Path.GetTempPath(), "agent-tests.lock")
                })
                .Build();
            var services = new ServiceCollection();
            AgentServices.Register(services, configuration);
            _provider = services.BuildServiceProvider();
            // Processor and Services come from this one scope, so scoped services read through
            // Services are the same instances the processor uses.
            _scope = _provider.CreateScope();
            Processor = _scope.ServiceProvider.GetRequiredService<IProcessor>();
        }

        public IProcessor Processor { get; }

        public IServiceProvider Services => _scope.ServiceProvider;

        /// <summary>
        /// Sends the object as a JSON request and parses the reply.
        /// </summary>
        public async Task<JsonElement> Call(object request) => JsonDocument.Parse(await CallRaw(JsonSerializer.Serialize(request))).RootElement;

        public async Task<string> CallRaw(string request) => (await Processor.Process(request, "test-trace")).TextResult;

        public void Dispose()
        {
            // The scope is disposed before the provider that created it.
            _scope.Dispose();
            _provider.Dispose();
        }
    }
}
