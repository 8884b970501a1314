/*
 * Registers the GetHashObject method name with a handler that fails every call with
 * NotSupportedException. The exception message is that method name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.GetHashObject;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Hash
{
    public class GetHashObjectHandler : ProcessHandlerBase<GetHashObjectInputDto, GetHashObjectOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.GetHashObject };

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public GetHashObjectHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override Task<GetHashObjectOutputDto> Handler(GetHashObjectInputDto input)
        {
            // Single() relies on Methods holding exactly one name. A second name in the array
            // would make it throw InvalidOperationException instead.
            throw new NotSupportedException(Methods.Single());
        }
    }
}
