/*
 * Exception for a method name that has no matching handler, carrying that name both in its message
 * and as a property.
 */
using System;

namespace Processor.Interfaces.Exceptions
{
    public class MethodHandlerNotFoundException : Exception
    {
        public MethodHandlerNotFoundException(string methodName) : base(
            string.Format("Для переданного метода [{0}] не найден обработчик", methodName))
        {
            // Kept apart from the message so callers can read the name without parsing text.
            MethodName = methodName;
        }

        public string MethodName { get; }
    }
}
