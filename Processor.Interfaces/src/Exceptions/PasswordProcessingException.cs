/*
 * Plain Exception subclass offering only parameterless and message-taking constructors.
 */
using System;

namespace Processor.Interfaces.Exceptions
{
    [Serializable]
    public class PasswordProcessingException : Exception
    {
        public PasswordProcessingException(){}

        public PasswordProcessingException(string message) : base(message) {}
    }
}
