using System.Threading.Tasks;

namespace Transport.Interfaces
{
    /// <summary>
    /// One websocket connection with a client.
    /// </summary>
    public interface IWebSocketHandler
    {
        Task SendMessage(string message);

        /// <summary>
        /// Waits for the next text message from the client.
        /// </summary>
        Task<string> ReceiveMessage();
    }
}
