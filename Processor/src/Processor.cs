/*
 * Routes a serialized request to the handler that claims its method name and returns that
 * handler's serialized answer. The constructor keeps only the handlers supported on the current
 * OS. It takes the single handler with no method list as a fallback for unclaimed names, and maps
 * each other handler's lower-cased method names to that handler. Process reads the method name,
 * picks a handler and invokes it through reflection in Invoke. It records timing and an outcome
 * with the statistics collector, and turns any failure other than cancellation into a serialized
 * error result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Helpers.Business;
using Helpers.Exceptions;
using Microsoft.Extensions.Logging;
using Processor.Details;
using Processor.Interfaces;
using Processor.Interfaces.DTO;
using Processor.Interfaces.DTO.BaseInfo;
using StatInfo.Interfaces.Services;
using Transport.Interfaces.Details;
using StatMethodCallResultType = StatInfo.Interfaces.Enums.MethodCallResultType;

namespace Processor
{
    public class Processor : IProcessor
    {
        /// <summary>
        /// Restarted at the start of each Process call and read for every statistics entry and for
        /// the final timing log; there is one stopwatch per Processor instance.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly ILogger<Processor> _logger;
        private readonly IStatisticsCollector _statisticsCollector;
        private readonly IJalmevoAgentSerializer _serializer;
        private readonly Dictionary<string, ProcessorHandlerInfo> _handlers;
        private readonly ProcessorHandlerInfo _universalMethodHandler;

        public Processor(
            ILogger<Processor> logger,
            IStatisticsCollector statisticsCollector,
            IJalmevoAgentSerializer serializer,
            System.Collections.Generic.IEnumerable<IProcessHandlerBase> handlers)
        {
            _logger = logger;
            _statisticsCollector = statisticsCollector;
            _serializer                     = serializer;
            // Handlers for other platforms are dropped before any check, so they neither count as
            // universal nor take part in the overlap check.
            var supportHandlers             = handlers.Where(q => q.SupportPlatform.IsOsSupport()).ToList();
            var universalMethodHandlers     = supportHandlers.Where(h => h.Methods == null).ToList();
            // A null Methods list marks a universal handler; having none is allowed and leaves the
            // fallback null, while two or more stop construction.
            if(universalMethodHandlers.Count > 1) throw new InvalidOperationException("Too many universal method handlers");
            
            var universalMethodHandler      = universalMethodHandlers.FirstOrDefault();
            _universalMethodHandler     = universalMethodHandler == null ? null : new ProcessorHandlerInfo(universalMethodHandler); 
                
            var concreteHandlers            = supportHandlers.Except(universalMethodHandlers).ToList();
            var handledMethods              = concreteHandlers.SelectMany(h => h.Methods).ToList();
            // Comparing the distinct count with the full count catches a name listed twice,
            // whether by two handlers or by one.
            if(handledMethods.ToHashSet().Count != handledMethods.Count) throw new InvalidOperationException("Handlers have overlapped handled methods");
            // Keys are lower-cased to match GetMethod's lower-cased name, e.g. a handler listing
            // "DoWork" is found for a request naming "dowork".
            _handlers                       = concreteHandlers.SelectMany(handler => handler.Methods.Select(method => (method, handler)))
                                                              .ToDictionary(p => p.method.ToLower(), p => new ProcessorHandlerInfo(p.handler));
        }

        public async Task<IProcessingResult> Process(string input, string traceIdentifier)
        {
            _stopwatch.Restart();
            // GetMethod runs before the try, so a request that cannot be deserialized propagates
            // to the caller rather than becoming an error result.
            var methodName = GetMethod(input);
            _logger.LogInformation("Попытка вызвать из вебсокета метод: " + methodName + ". Идентификатор запроса: " + traceIdentifier);
            ProcessorHandlerInfo handler = null;
            try
            {
                // A concrete handler wins over the universal one; the universal handler gets only
                // names that no concrete handler lists.
                handler = _handlers.TryGetValue(methodName, out var concreteHandlerInfo)
                                  ? concreteHandlerInfo
                                  : _universalMethodHandler;
                if (handler == null)
                {
                    _statisticsCollector.AddMethod(methodName, _stopwatch.Elapsed, StatMethodCallResultType.UnsupportedMethod);
                    throw new InvalidOperationException("Неподдерживаемый метод: '" + methodName + "'");
                }
                
                var result = await Invoke(input, handler);
                if (result != null)
                {
                    // The outcome is judged from the serialized text: any occurrence of "error" in
                    // any letter case, even inside a field name or value, counts the call as an
                    // Error, otherwise as a Success.
                    var statResult = result.Contains("error", StringComparison.OrdinalIgnoreCase) ? StatMethodCallResultType.Error : StatMethodCallResultType.Success;
                    _statisticsCollector.AddMethod(methodName, _stopwatch.Elapsed, statResult);
                }
                else
                {
                    // A null result is logged but not counted in statistics, and it is still
                    // wrapped and returned.
                    _logger.LogWarning("Контент результата на запрос ["+input+"] ПУСТОЙ.");
                }

                return new ProcessingResult(result);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is counted as Canceled and rethrown, so the caller sees it instead
                // of an error result.
                _statisticsCollector.AddMethod(methodName, _stopwatch.Elapsed, StatMethodCallResultType.Canceled);
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при работе метода ["+methodName+"]");
                // An unsupported method has been counted as such already.
                if (handler != null) _statisticsCollector.AddMethod(methodName, _stopwatch.Elapsed, StatMethodCallResultType.Error);
                // Every other failure, including an unsupported method, is returned as a
                // serialized UniversalErrorResultDto carrying the trace identifier rather than
                // thrown.
                return new ProcessingResult(_serializer.Serialize(GenerateErrorDesc(ex, traceIdentifier)));
            }
            finally
            {
                _stopwatch.Stop();
                _logger.LogInformation($"Общее время работы над методом [{methodName}]: {_stopwatch.Elapsed}");
            }
        }

        public UniversalErrorResultDto GenerateErrorDesc(Exception ex, string traceIdentifier) => GenerateErrorDesc(ex, traceIdentifier, null);

        /// <summary>
        /// Error holds the messages of the exception and its inner exceptions, and Category holds
        /// the exception's full type name. ErrorInfo prefixes those messages with the trace
        /// identifier, unless a non-empty errorType is given, which replaces ErrorInfo entirely,
        /// e.g. errorType "Timeout" yields ErrorInfo "Timeout".
        /// </summary>
        public UniversalErrorResultDto GenerateErrorDesc(Exception ex, string traceIdentifier, string errorType)
        {
            var errTxt          = ex.GetAllInnerExceptionMessage();
            var errorInfoText   = $@"Произошла ошибка при обработке подключения с id [{traceIdentifier}]: " + ex.GetAllInnerExceptionMessage();
            if (!string.IsNullOrEmpty(errorType)) errorInfoText = errorType;
            return new UniversalErrorResultDto
            {
                Error     = errTxt,
                Category  = ex.GetType().ToString(),
                ErrorInfo = errorInfoText
            };
        }

        /// <summary>
        /// Deserializes the input into the handler's input type, calls its handler method by
        /// reflection and awaits the returned Task, then reads the value from the Task's Result
        /// property; a null return or a Task type without a Result property throws
        /// NotSupportedException.
        /// </summary>
        private async Task<string> Invoke(string input, ProcessorHandlerInfo concreteHandlerInfo)
        {
            var inputDto    = _serializer.Deserialize(input, concreteHandlerInfo.InputType);
            
            _logger.LogTrace($"Input command from websocket: '{input}'");

            var task        = (Task)concreteHandlerInfo.HandlerMainMethodInfo.Invoke(concreteHandlerInfo.Handler, new[] {inputDto});
            if (task == null) throw new NotSupportedException();
            await task;
            var resultProperty = task.GetType().GetProperty("Result");
            if (resultProperty == null) throw new NotSupportedException();
            var outputDto = resultProperty.GetValue(task);
            var output = _serializer.Serialize(outputDto);
            _logger.LogTrace($"Answer to websocket command: '{output}'");
            return output;
        }

        /// <summary>
        /// The whole input is deserialized as a minimal DTO just to read its method name, which is
        /// lower-cased to match the dictionary keys.
        /// </summary>
        private string GetMethod(string input)
        {
            // A missing method name gives an empty name, which no concrete handler claims.
            var data = _serializer.Deserialize<MinimalInputUniversalObjectDto>(input);
            return data.MethodName?.ToLower() ?? string.Empty;
        }
    }
}
