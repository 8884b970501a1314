/*
 * Hashes Base64-encoded request data in one call, always with GOST R 34.11-2012 256-bit, and
 * returns the digest as Base64. No key-based hash object is involved, so nothing needs to be
 * created or released around this call.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.Gost3411GetHash;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Enums;

namespace Processor.Processors.Hash
{
    public class Gost3411GetHashHandler : ProcessHandlerBase<Gost3411GetHashInputDto, Gost3411GetHashOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.Gost3411GetHash };

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public Gost3411GetHashHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<Gost3411GetHashOutputDto> Handler(Gost3411GetHashInputDto input)
        {
            // Malformed Base64 throws FormatException before any hashing. A new MemoryStream over
            // a byte array starts at position 0, so no reset is needed. The stream is disposed
            // when the method returns.
            await using var inputContent = new MemoryStream(Convert.FromBase64String(input.Data));
            
            return new Gost3411GetHashOutputDto
            {
                Hash = Convert.ToBase64String(_iTxCrossCrypto.Hash.CalcHash(inputContent, HashAlgorithm.GOST_R3411_2012_256))
            };
        }
    }
}
