/*
 * Abstract base for the platform variants of the DC service check: it fixes the registered method
 * name and leaves Handler to each subclass.
 */
using System.Threading.Tasks;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Support.CheckDoclinerService;

namespace Processor.Processors.Support.CheckDoclinerService
{

	public abstract class BaseHandler : ProcessHandlerBase<InputDto, OutputDto>
    {
        public override string[] Methods => new[] { MethodNames.CheckDoclinerService };

        public abstract override Task<OutputDto> Handler(InputDto input);
    }
}
