/*
 * Releases the block hash object stored by the crypto service under the given key and returns the
 * service's result. This ends the sequence that begins with GetHashObjectByHashHandler.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.ReleaseHash;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Hash
{
    public class ReleaseHashHandler : ProcessHandlerBase<ReleaseHashInputDto, ReleaseHashOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.ReleaseHash };
        
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public ReleaseHashHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        /// <summary>
        /// Result is whatever ReleaseBlockHashObject reports for this key. It is passed back
        /// without interpretation.
        /// </summary>
        public override Task<ReleaseHashOutputDto> Handler(ReleaseHashInputDto input)
        {
            return Task.FromResult(new ReleaseHashOutputDto
            {
                Result = _iTxCrossCrypto.Hash.ReleaseBlockHashObject(input.HashObjectKey)
            });
        }
    }
}
