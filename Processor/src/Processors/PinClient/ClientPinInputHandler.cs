/*
 * Returns the request unchanged as the response, since the input and output DTO types are the
 * same. The constructor accepts a service provider but keeps nothing from it.
 */
using System;
using System.Threading.Tasks;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.PinClient.ClientPinInput;

namespace Processor.Processors.PinClient
{
    public class ClientPinInputHandler : ProcessHandlerBase<ClientPinInputOutputDto, ClientPinInputOutputDto>
    {
        public override string[] Methods { get; } = {MethodNames.ClientPinInput };

        public override Task<ClientPinInputOutputDto> Handler(ClientPinInputOutputDto input)
        {
            return Task.FromResult(input);
        }

        public ClientPinInputHandler(IServiceProvider provider)
        {
        }
    }
}
