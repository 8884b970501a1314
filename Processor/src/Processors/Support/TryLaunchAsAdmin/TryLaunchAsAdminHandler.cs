/*
 * Base class for the admin-relaunch handlers. It keeps the logger and the single-instance lock for
 * subclasses and supplies a default Handler that reports the current platform as unsupported. The
 * two FastResult overloads log a message and wrap it in a completed reply: one takes a success
 * flag, and the other takes an exception and always produces a failed reply.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.Const;
using Helpers.Interfaces.Business;
using Helpers.SystemInfo;
using Processor.Interfaces.DTO.Support.TryLaunchAsAdmin;

namespace Processor.Processors.Support.TryLaunchAsAdmin
{
    public abstract class TryLaunchAsAdminHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        protected readonly ILogger _logger;
        /// <summary>
        /// The single-instance lock that the Windows handler releases before relaunching and takes
        /// back if the relaunch fails.
        /// </summary>
        protected readonly IApplicationLocker _onlyOneApplication;

        protected TryLaunchAsAdminHandler(ILogger<TryLaunchAsAdminHandler> logger, IApplicationLocker onlyOneApplication)
        {
            _logger = logger;
            _onlyOneApplication = onlyOneApplication;
        }

        public override string[] Methods => new[] {MethodNames.TryLaunchAsAdmin};

        public override Task<OutputDto> Handler(InputDto input)
        {
            // SupportPlatform comes from the concrete subclass, so the message names the platform
            // whose handler has no override.
            var error = $"Handler not implemented for the following platform(s): {SupportPlatform}";
            _logger.LogError(error);
            return FastResult(error, false);
        }

        /// <summary>
        /// Logs at the given level, Information by default, and returns an already completed task
        /// so synchronous handlers keep the async signature.
        /// </summary>
        protected Task<OutputDto> FastResult(string msg, bool success = false, LogLevel logLevel = LogLevel.Information)
        {
            _logger.Log(logLevel, msg);
            return Task.FromResult(new OutputDto
            {
                Success = success,
                Reason = msg
            });
        }

        protected Task<OutputDto> FastResult(Exception ex, string msg, LogLevel logLevel = LogLevel.Error)
        {
            _logger.Log(logLevel, ex, msg);
            return Task.FromResult(new OutputDto
            {
                Success = false,
                Reason = msg
            });
        }
    }
}
