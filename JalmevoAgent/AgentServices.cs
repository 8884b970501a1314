/*
 * Registers the agent's services on a service collection before the host is built. It adds
 * logging, configuration, JSON serialization, call statistics, version and environment reports,
 * the single-instance lock and the per-connection crypto callback. It then hands the collection to
 * the processor's own registration. Program.Start calls Register once, before Build.
 */
using System;
using System.IO;
using Helpers.Interfaces.Business;
using JalmevoAgent.Interfaces.SystemInfo;
using JalmevoAgent.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.Internal;
using Processor;
using StatInfo.Interfaces.Services;
using TA.TxCrossCrypto.Interfaces;
using TA.TxCrossCrypto.Wrapper;
using Transport.Interfaces.Details;

namespace JalmevoAgent
{
    public static class AgentServices
    {
        /// <summary>
        /// Everything the processor and its handlers need, then the processor itself.
        /// </summary>
        public static void Register(IServiceCollection services, IConfiguration configuration)
        {
            services.AddLogging();
            // TryAdd keeps any configuration or application lifetime that the host builder has
            // already registered.
            services.TryAddSingleton(configuration);
            services.TryAddSingleton<IHostApplicationLifetime, ApplicationLifetime>();
            services.AddSingleton<IJalmevoAgentSerializer, JalmevoAgentSerializer>();
            services.AddSingleton<IStatisticsCollector, StatisticsCollector>();
            services.AddSingleton<IAgentVersionInfo, AgentVersionInfo>();
            services.AddSingleton<IEnvironmentInfo, EnvironmentInfo>();
            // Without the Agent:LockFile setting, the lock file goes in the temp folder and is
            // named after the user, as jalmevo-agent-<user name>.lock, so each user gets one
            // agent.
            var lockFile = configuration["Agent:LockFile"];
            if (string.IsNullOrEmpty(lockFile))
                lockFile = Path.Combine(Path.GetTempPath(), $"jalmevo-agent-{Environment.UserName}.lock");
            services.AddSingleton<IApplicationLocker>(_ => new ApplicationLocker(lockFile));
            // Scoped, so each websocket connection's scope gets its own callback.
            services.AddScoped<ICrossCryptoCallback, CrossCryptoCallback>();
            var storageRoot = configuration["TxCrossCrypto:StorageRoot"];
            // This is a static setting, so it applies to the whole process rather than to one
            // scope.
            if (!string.IsNullOrEmpty(storageRoot)) TxCrossCryptoFactoryWrapper.StorageRoot = storageRoot;
            ProcessorInfrastructure.Deploy(services);
        }
    }
}
