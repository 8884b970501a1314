/*
 * Obtains a PIN from the client over the web socket attached through AddHandler.
 * TryGetPasswordFromUser blocks on the asynchronous exchange: it sends a PIN request with the
 * attempt counters and maximum length, then reads the next socket message as the client's answer.
 * An answer that is cancelled or cannot be read ends in a PasswordProcessingException.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.DTO;
using Processor.Interfaces.DTO.PinClient.ClientPinInput;
using Processor.Interfaces.Exceptions;
using Transport.Interfaces;
using Transport.Interfaces.DTO;
using Transport.Interfaces.Details;
using Transport.Interfaces.Enums;

namespace Processor.Support
{
    public class ClientPasswordHandler : IPasswordHandler
    {
        private readonly ILogger<ClientPasswordHandler> _logger;
        private readonly IJalmevoAgentSerializer _serializer;
        /// <summary>
        /// Set by AddHandler and not by the constructor, so AddHandler must be called before any
        /// PIN request, or the send fails on a null handler.
        /// </summary>
        private IWebSocketHandler _socketHandler;

        public ClientPasswordHandler(ILogger<ClientPasswordHandler> logger,
                                     IJalmevoAgentSerializer serializer)
        {
            _logger = logger;
            _serializer = serializer;
        }

        public ProcessingType ProcessingType => ProcessingType.ByWebSocket;

        public ResultOfInputPin TryGetPasswordFromUser(string tokenType, uint pinMaxLength, int inputTryLeft,
                                                       int maxTryCount, bool wrongLastInput)
        {
            // The synchronous interface method waits on the async exchange with
            // GetAwaiter().GetResult(), which rethrows the exception directly rather than wrapped.
            return PerformGetPasswordFromUser(tokenType, pinMaxLength, inputTryLeft, maxTryCount,
                                              wrongLastInput).GetAwaiter().GetResult();
        }

        public void AddHandler(IWebSocketHandler handler)
        {
            _socketHandler = handler;
        }

        private async Task<ResultOfInputPin> PerformGetPasswordFromUser(string tokenType, uint pinMaxLength,
                                                                         int inputTryLeft, int maxTryCount,
                                                                         bool wrongLastInput)
        {
            _logger.LogInformation($"Запрос на пароль с параметрами [tokenType:{tokenType}] " +
                                   $"[pinMaxLength:{pinMaxLength}]");
            // tokenType is only logged; it is not sent to the client.
            var request = new ClientPinInputDto()
            {
                InputTryLeft = inputTryLeft,
                MaxPinLen = pinMaxLength,
                MaxTryCount = maxTryCount,
                WrongLastInput = wrongLastInput
            };
            await _socketHandler.SendMessage(_serializer.Serialize(request));
            // The very next message received is taken as the reply, so the exchange relies on
            // nothing else arriving on the socket in between.
            var response = _serializer.Deserialize(await _socketHandler.ReceiveMessage(),
                                                   typeof(ClientPinInputOutputDto)) as ClientPinInputOutputDto;
            if (response == null)
            {
                throw new PasswordProcessingException("Неожиданный ответ от клиента на запрос пина.");
            }

            if (response.UserCancelled)
            {
                // The client is told about the cancellation with an error result before the
                // exception is thrown.
                await _socketHandler.SendMessage(_serializer.Serialize(
                    new UniversalErrorResultDto("User cancelled the operation")));
                throw new PasswordProcessingException("Пользователь отменил ввод пина на клиентской стороне.");
            }

            return new ResultOfInputPin(true, response.PinResponse);
        }
    }
}
