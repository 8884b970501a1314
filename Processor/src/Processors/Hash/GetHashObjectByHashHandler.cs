/*
 * Creates a block hash object for an algorithm named in the request and returns the key that the
 * other hash handlers pass back to the crypto service. The name is mapped to a HashAlgorithm value
 * first, and only then does InitHashByBlock create the object.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash;
using Processor.Interfaces.DTO.Hash.GetHashObjectByHash;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Enums;

namespace Processor.Processors.Hash
{
    public class GetHashObjectByHashHandler : ProcessHandlerBase<GetHashObjectByHashInputDto, GetHashObjectByHashOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.GetHashObjectByHash };

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public GetHashObjectByHashHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override Task<GetHashObjectByHashOutputDto> Handler(GetHashObjectByHashInputDto input)
        {
            // GetHashAlgFromInput runs first, so an unknown name throws before the crypto service
            // allocates anything.
            var hashObjectKey = _iTxCrossCrypto.Hash.InitHashByBlock(GetHashAlgFromInput(input));

            return Task.FromResult(new GetHashObjectByHashOutputDto { HashObjectKey = hashObjectKey });
        }
        
        private HashAlgorithm GetHashAlgFromInput(GetHashObjectByHashInputDto input)
        {
            // The name is lowered before matching, so "ProvGost2012512" selects
            // GOST_R3411_2012_512. A null name throws NullReferenceException here. Any name
            // outside the three cases throws a plain Exception.
            switch (input.HashAlgorithm.ToLower())
            {
                case "provgost2012256": { return HashAlgorithm.GOST_R3411_2012_256; }
                case "provgost2012512": { return HashAlgorithm.GOST_R3411_2012_512; }
                case "provgost2001dh": { return HashAlgorithm.GOST_R3411_94; }
                default: throw new Exception("Unsupported hash algorithm");
            }
        }
    }
}
