/*
 * Answers the extension-version request with the agent's current version string. The string comes
 * from the version-info service, which is resolved from the service provider when the handler is
 * built. The handler reads nothing from the input DTO.
 */
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Initialization.GetExtVersion;
using System;
using System.Threading.Tasks;
using JalmevoAgent.Interfaces.SystemInfo;

namespace Processor.Processors.Support
{
    public class GetExtVersionHandler : ProcessHandlerBase<GetExtVersionInputDto, GetExtVersionOutputDto>
    {
        private readonly IAgentVersionInfo _agentVersionInfo;
        /// <summary>
        /// Returns a fresh one-element array on every read, so a caller that changes the array does
        /// not change what later reads return.
        /// </summary>
        public override string[] Methods => new[] { MethodNames.GetExtVersion };

        public GetExtVersionHandler(IServiceProvider provider)
        {
            _agentVersionInfo = provider.GetService<IAgentVersionInfo>();
        }

        public override async Task<GetExtVersionOutputDto> Handler(GetExtVersionInputDto input)
        {
            var result = new GetExtVersionOutputDto
            {
                Result = _agentVersionInfo.CurrentVersion
            };
            return await Task.FromResult(result);
        }
    }
}
