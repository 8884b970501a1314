/*
 * Wraps the text that a processed request produced, which may be null.
 */
using Processor.Interfaces;

namespace Processor
{
    public class ProcessingResult : IProcessingResult
    {
        public ProcessingResult(string result)
        {
            TextResult = result;
        }

        public string TextResult { get; }
    }
}
