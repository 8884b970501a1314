/*
 * Hashes Base64 content with the CalcHash overload that takes only a stream, so the algorithm is
 * left to the crypto service's default. The digest is returned as Base64.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.MrCalcHash;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Hash
{
    public class MrCalcHashHandler : ProcessHandlerBase<MrCalcHashInputDto, MrCalcHashOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.MrCalcHash};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public MrCalcHashHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<MrCalcHashOutputDto> Handler(MrCalcHashInputDto input)
        {
                // An empty Content decodes to an empty stream, which is still hashed. Malformed
                // Base64 throws FormatException.
                await using var inputData = new MemoryStream(Convert.FromBase64String(input.Content));
                // The reset is redundant for a new stream but fixes the read start before
                // CalcHash.
                inputData.Position = 0;
                return new MrCalcHashOutputDto()
                {
                    HashContent = Convert.ToBase64String(_iTxCrossCrypto.Hash.CalcHash(
                        inputData))
                };
        }
    }
}
