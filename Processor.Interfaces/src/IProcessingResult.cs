/*
 * A result contract that exposes only a read-only text form, TextResult.
 */
namespace Processor.Interfaces
{
    public interface IProcessingResult
    {
        string TextResult { get; }
    }
}
