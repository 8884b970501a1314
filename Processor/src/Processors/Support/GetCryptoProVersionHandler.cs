/*
 * Answers the CSP-version request by asking the crypto service about its GOST 2012 256-bit
 * provider and copying the major number, minor number and provider name into the reply. The crypto
 * service is resolved once from the service provider in the constructor and reused on every call.
 */
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Support.GetCspVersion;
using System;
using System.Threading.Tasks;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Enums;

namespace Processor.Processors.Support
{
    public class GetCryptoProVersionHandler : ProcessHandlerBase<GetCspVersionInputDto, GetCspVersionOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { MethodNames.GetCspVersion };

        public GetCryptoProVersionHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<GetCspVersionOutputDto> Handler(GetCspVersionInputDto input)
        {
            // Only the GOST 2012 256-bit provider type is queried, and the input DTO is never
            // read, so a caller cannot ask about another type.
            var cspVersion = _iTxCrossCrypto.GetCspVersion(CspType.Gost2012_256);

            var result = new GetCspVersionOutputDto
            {
                Major = cspVersion.MajorVer,
                Minor = cspVersion.MinorVer,
                Name = cspVersion.ProvName
            };
            // The work is synchronous, so the result is wrapped in an already completed task to
            // fit the async handler signature.
            return await Task.FromResult(result);
        }
    }
}
