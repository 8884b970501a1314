/*
 * Handles the GetHashTyped method name in the same way GetHashHandler handles GetHash. It finishes
 * the block hash object stored under the given key and returns the digest as Base64.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.GetHashTyped;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Hash
{
    public class GetHashTypedHandler : ProcessHandlerBase<GetHashTypedInputDto, GetHashTypedOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.GetHashTyped };

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public GetHashTypedHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        /// <summary>
        /// HashObjectKey is the key from GetHashObjectByHashHandler. The raw digest bytes from
        /// GetHash are Base64-encoded.
        /// </summary>
        public override Task<GetHashTypedOutputDto> Handler(GetHashTypedInputDto input)
        {
            return Task.FromResult(new GetHashTypedOutputDto
            {
                Hash = Convert.ToBase64String(_iTxCrossCrypto.Hash.GetHash(input.HashObjectKey))
            }); 
        }
    }
}
