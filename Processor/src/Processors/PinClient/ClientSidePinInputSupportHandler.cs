/*
 * Records whether the client can collect PINs itself. When ClientPinInputSupported is true, the
 * PIN callback, if one is registered, switches to client handling and the reply is "OK". Otherwise
 * nothing changes and the reply is "Unsupported".
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.PinClient.ClientSidePinInputSupport;
using TA.TxCrossCrypto.Interfaces;

namespace Processor.Processors.PinClient
{
    public class ClientSidePinInputSupportHandler : ProcessHandlerBase<ClientSidePinInputSupportDto, ClientSidePinInputSupportOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.ClientSidePinInputSupport };

        private readonly IServiceProvider _provider;
        
        public override Task<ClientSidePinInputSupportOutputDto> Handler(ClientSidePinInputSupportDto input)
        {
            // The callback is resolved on each call from the stored provider. GetService returns
            // null when nothing is registered.
            var pinCallback = _provider.GetService<ICrossCryptoCallback>();
            if (input.ClientPinInputSupported)
            {
                // With no callback registered, the reply is still "OK" even though no behaviour
                // was switched.
                if (pinCallback is not null) pinCallback.SwitchBehaviourToClientHandling();

                return Task.FromResult(new ClientSidePinInputSupportOutputDto
                {
                    TextResponse = "OK"
                });
            }
            
            // A false flag never switches the callback back. It only reports "Unsupported".
            return Task.FromResult(new ClientSidePinInputSupportOutputDto
            {
                TextResponse = "Unsupported"
            });
        }

        public ClientSidePinInputSupportHandler(IServiceProvider provider)
        {
            _provider = provider;
        }
    }
}
