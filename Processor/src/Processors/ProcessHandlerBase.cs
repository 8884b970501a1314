/*
 * Typed base for handlers: subclasses list the method names they serve and implement Handler, and
 * platform support defaults to all.
 */
using System.Threading.Tasks;
using Helpers.Business;
using Processor.Interfaces;

namespace Processor.Processors
{
    public abstract class ProcessHandlerBase<TInputDto, TOutputDto>: IProcessHandlerBase
    {
        public abstract string[] Methods { get; }

        public abstract Task<TOutputDto> Handler(TInputDto input);
        public virtual SupportPlatform SupportPlatform => SupportPlatform.All;
    }
}
