/*
 * Answers the general version request with the agent's current version, reusing the
 * extension-version input DTO as its input type. The version-info service is taken from the
 * service provider in the constructor.
 */
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Initialization.GetExtVersion;
using Processor.Interfaces.DTO.Initialization.GetVersion;
using System;
using System.Threading.Tasks;
using JalmevoAgent.Interfaces.SystemInfo;

namespace Processor.Processors.Support
{
    public class GetVersionHandler : ProcessHandlerBase<GetExtVersionInputDto, GetVersionOutputDto>
    {
        private readonly IAgentVersionInfo _versionInfo;

        public override string[] Methods { get; } = { MethodNames.GetVersion };

        public GetVersionHandler(IServiceProvider provider)
        {
            _versionInfo = provider.GetService<IAgentVersionInfo>();
        }

        public override Task<GetVersionOutputDto> Handler(GetExtVersionInputDto input)
        {
            return Task.FromResult(new GetVersionOutputDto
            {
                Version = _versionInfo != null ? _versionInfo.CurrentVersion : "undefined"
            });
        }
    }
}
