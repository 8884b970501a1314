/*
 * Turns the block hash object stored by the crypto service under a key into a digest and returns
 * it as Base64.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.GetHash;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Hash
{
    public class GetHashHandler : ProcessHandlerBase<GetHashInputDto, GetHashOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.GetHash };
        
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public GetHashHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        /// <summary>
        /// The key is the value GetHashObjectByHashHandler returns from InitHashByBlock, after data
        /// has been fed in through HashDataHandler. GetHash returns raw digest bytes, which are
        /// Base64-encoded for the response.
        /// </summary>
        public override Task<GetHashOutputDto> Handler(GetHashInputDto input)
        {
            return Task.FromResult(new GetHashOutputDto
            {
                Hash = Convert.ToBase64String(_iTxCrossCrypto.Hash.GetHash(input.HashObjectKey))
            }); 
        }
    }
}
