/*
 * Registers the processor's services with dependency injection. Every concrete IProcessHandlerBase
 * class in the executing assembly becomes a scoped handler, the processor and its helpers are
 * scoped, the configuration is a singleton, and the crypto library comes through a factory.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces;
using Processor.Interfaces.Support;
using Processor.Support;
using TA.TxCrossCrypto.Integration;
using Transport.Interfaces;
using TxCrossCrypto.Interface.Base;

namespace Processor
{
    public class ProcessorInfrastructure
    {
        public static void Deploy(IServiceCollection services)
        {
            // Each handler is registered under the interface, which is how Processor receives them
            // all as one enumerable.
            foreach (var handlerType in Assembly.GetExecutingAssembly().GetTypes()
                                .Where(t => typeof(IProcessHandlerBase).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract))
                services.AddScoped(serviceProvider => (IProcessHandlerBase) ActivatorUtilities.CreateInstance(serviceProvider, handlerType));
            services.AddScoped<IDoclinerStatus, DoclinerStatus>();
            services.AddScoped<IProcessor, Processor>();
            services.AddScoped<IPasswordHandler, ClientPasswordHandler>();
            services.AddSingleton<IConfig, Config>();
            services.AddScoped<ITxCrossCrypto>(MakeCrossCrypto);
        }
        
        /// <summary>
        /// Fails when no ICrossCryptoCallback has been registered, so that service must be added
        /// elsewhere before a scope resolves ITxCrossCrypto.
        /// </summary>
        private static ITxCrossCrypto MakeCrossCrypto(IServiceProvider provider)
        {
            var callback = provider.GetService<TA.TxCrossCrypto.Interfaces.ICrossCryptoCallback>();
            if(callback == null) throw new Exception("An error occurred while initializing internal dependencies. callback is null.");
            return TA.TxCrossCrypto.Wrapper.TxCrossCryptoFactoryWrapper.Create(callback);
        }
    }
}
