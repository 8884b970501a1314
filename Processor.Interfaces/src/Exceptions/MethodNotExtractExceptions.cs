/*
 * Exception type whose only constructor requires both a message and an inner exception.
 */
using System;

namespace Processor.Interfaces.Exceptions
{
    public class MethodNotExtractExceptions : Exception
    {
        public MethodNotExtractExceptions(string message, Exception innerException) : base(message, innerException){}
    }
}
