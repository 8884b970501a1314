/*
 * Records a handler together with the type details found by reflection: the public method named
 * "Handler" on the handler's runtime type, that method's first parameter type as the input type,
 * and its return type as the output type. The public constructor has MakeMe build a complete
 * instance, then copies its four values through the private copy constructor, so each instance is
 * fully set when it is constructed.
 */
using System;
using System.Linq;
using System.Reflection;

using Processor.Interfaces;

namespace Processor.Details
{
    internal class ProcessorHandlerInfo
    {
        internal ProcessorHandlerInfo(IProcessHandlerBase handler) : this(MakeMe(handler))
        {
        }

        public IProcessHandlerBase Handler { get; }
        public Type InputType { get; }       
        public Type OutputType { get; }
        public MethodInfo HandlerMainMethodInfo { get; }

        private ProcessorHandlerInfo(IProcessHandlerBase handler, Type inputType, Type outputType, MethodInfo handlerMainMethodInfo)
        {
            Handler = handler;
            InputType = inputType;
            OutputType = outputType;
            HandlerMainMethodInfo = handlerMainMethodInfo;
        }

        private ProcessorHandlerInfo(ProcessorHandlerInfo rhs)
            : this(rhs.Handler, rhs.InputType, rhs.OutputType, rhs.HandlerMainMethodInfo)
        {
        }

        #region инициализация полей и свойств

        private const string HandlerName = "Handler";

        private static ProcessorHandlerInfo MakeMe(IProcessHandlerBase handler)
        {
            var handlerType = handler.GetType();
            // GetMethod looks on the runtime type, not on IProcessHandlerBase, so whichever class
            // derives from the base decides which Handler method is found.
            var handlerMainMethodInfo = handlerType.GetMethod(HandlerName) ?? throw new InvalidOperationException(handlerType.Name + " does not implement handler method " + HandlerName);
            // First throws InvalidOperationException if Handler has no parameters, and parameters
            // after the first are ignored; for an async handler such as Task<MrDecryptOutputDto>
            // Handler(MrDecryptInputDto), OutputType is Task<MrDecryptOutputDto>, not the DTO
            // itself.
            var inputType = handlerMainMethodInfo.GetParameters().First().ParameterType;
            var outputType = handlerMainMethodInfo.ReturnType;

            return new ProcessorHandlerInfo(handler, inputType, outputType, handlerMainMethodInfo);
        }

        #endregion
    }
}
