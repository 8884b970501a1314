/*
 * Adds Base64-decoded bytes to the block hash object stored under HashObjectKey and returns the
 * HashBlockData result unchanged. The key comes from GetHashObjectByHashHandler, and the digest is
 * read later through GetHashHandler.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.HashData;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Hash
{
    public class HashDataHandler : ProcessHandlerBase<HashDataInputDto, HashDataOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.HashData};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public HashDataHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<HashDataOutputDto> Handler(HashDataInputDto input)
        {
            await using var inputData = new MemoryStream(Convert.FromBase64String(input.Data));
            // A freshly built stream is already at 0. The reset keeps the read start explicit
            // before HashBlockData consumes the stream.
            inputData.Position = 0;
            
            return new HashDataOutputDto
            {
                Result = _iTxCrossCrypto.Hash.HashBlockData(input.HashObjectKey, inputData)
            };
        }
    }
}
