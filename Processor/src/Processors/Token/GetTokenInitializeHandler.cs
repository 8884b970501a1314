/*
 * Answers the token-initialize method with a fixed result. The input and the constructor's service
 * provider are never read, and every call returns an output whose Number is 1.
 */
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Token.TokenInitialize;

namespace Processor.Processors.Token
{
    public class GetTokenInitializeHandler : ProcessHandlerBase<TokenInitializeInputDto, TokenInitializeOutputDto>
    {
        public override string[] Methods { get; } = { global::Processor.Interfaces.Const.MethodNames.TokenInitialize };

        public GetTokenInitializeHandler(System.IServiceProvider provider)
        {
        }

        public override Task<TokenInitializeOutputDto> Handler(TokenInitializeInputDto input)
        {
            return Task.FromResult(new TokenInitializeOutputDto {Number = 1});
        }
    }
}
