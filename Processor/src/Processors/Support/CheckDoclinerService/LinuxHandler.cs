/*
 * Linux variant of the DC service check, which looks up nothing and reports the service as not
 * installed, not elevated and with no WorkedBy value.
 */
using System.Threading.Tasks;
using Helpers.Business;
using Processor.Interfaces.DTO.Support.CheckDoclinerService;

namespace Processor.Processors.Support.CheckDoclinerService
{
    public class LinuxHandler : BaseHandler
    {
        public override SupportPlatform SupportPlatform => SupportPlatform.Linux;

        public override Task<OutputDto> Handler(InputDto input)
        {
            return Task.FromResult(new OutputDto
            {
                ServiceInstalled = false,
                WorkedBy = null,
                IsElevated = false,
            });
        }
    }
}
