using Transport.Interfaces.DTO;
using Transport.Interfaces.Enums;

namespace Transport.Interfaces
{
    /// <summary>
    /// Asks the user for a token PIN.
    /// </summary>
    public interface IPasswordHandler
    {
        ProcessingType ProcessingType { get; }

        ResultOfInputPin TryGetPasswordFromUser(string tokenType, uint pinMaxLength, int inputTryLeft,
                                                int maxTryCount, bool wrongLastInput);

        /// <summary>
        /// Gives the handler the connection through which it asks.
        /// </summary>
        void AddHandler(IWebSocketHandler handler);
    }
}
