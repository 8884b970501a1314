/*
 * Process turns raw input text and a trace identifier into an IProcessingResult asynchronously;
 * both GenerateErrorDesc overloads build an error DTO from an exception, and one also takes an
 * error type.
 */
using System.Threading.Tasks;
using Processor.Interfaces.DTO;

namespace Processor.Interfaces
{
    public interface IProcessor
    {
        Task<IProcessingResult> Process(string input, string traceIdentifier);
        
        UniversalErrorResultDto GenerateErrorDesc(System.Exception ex, string traceIdentifier);
        
        UniversalErrorResultDto GenerateErrorDesc(System.Exception ex, string traceIdentifier, string errorType);
    }
}
