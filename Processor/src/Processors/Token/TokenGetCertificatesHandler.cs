/*
 * Serves the token-get-certificates method by returning a new, default-constructed
 * certificate-info output. The input and the constructor's service provider are not read, so no
 * store or token is queried.
 */
using System.Threading.Tasks;
using Processor.Interfaces.DTO.CertOperation.GetCertFromStore;
using Processor.Interfaces.DTO.Token.TokenGetCertificates;

namespace Processor.Processors.Token
{
    public class TokenGetCertificatesHandler : ProcessHandlerBase<TokenGetCertificatesInputDto, GetCertInfoOutputDto>
    {
        public override string[] Methods { get; } = { global::Processor.Interfaces.Const.MethodNames.TokenGetCertificates };

        public TokenGetCertificatesHandler(System.IServiceProvider provider)
        {
        }

        public override async Task<GetCertInfoOutputDto> Handler(TokenGetCertificatesInputDto input)
        {
            return await Task.FromResult(new GetCertInfoOutputDto());
        }
    }
}
