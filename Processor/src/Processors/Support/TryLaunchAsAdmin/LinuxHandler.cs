/*
 * Registers the admin-relaunch handler for Linux without overriding Handler, so the base class
 * answers every request with a failed reply saying the handler is not implemented for this
 * platform.
 */
using Microsoft.Extensions.Logging;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Support.TryLaunchAsAdmin;
using Helpers.Business;
using Helpers.Interfaces.Business;

namespace Processor.Processors.Support.TryLaunchAsAdmin
{
    public class LinuxHandler : TryLaunchAsAdminHandler
    {
        public override SupportPlatform SupportPlatform => SupportPlatform.Linux;

        public LinuxHandler(ILogger<LinuxHandler> logger, IApplicationLocker onlyOneApplication) : base(logger, onlyOneApplication)
        {
        }
    }
}
