/*
 * A handler reports the method names and platform it serves, and asynchronously turns a
 * reference-typed input DTO into an output DTO.
 */
using System.Threading.Tasks;
using Helpers.Business;

namespace Processor.Interfaces
{
    public interface IProcessHandlerBase
    {
        string[] Methods { get; }
        SupportPlatform SupportPlatform { get; }
    }

    public interface IProcessHandler<TInputDto, TOutputDto> : IProcessHandlerBase where TInputDto : class where TOutputDto : class
    {
        Task<TOutputDto> Handler(TInputDto input);
    }
}
