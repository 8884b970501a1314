/*
 * Wraps a websocket to send and receive whole UTF-8 text messages, joining messages that arrive in
 * several frames.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Transport.Interfaces;

namespace JalmevoAgent.Services
{
    /// <summary>
    /// One client connection: whole text messages in and out.
    /// </summary>
    public class WebSocketHandler : IWebSocketHandler
    {
        private readonly WebSocket _socket;

        public WebSocketHandler(WebSocket socket)
        {
            _socket = socket;
        }

        /// <summary>
        /// A null message is sent as an empty text message, and every message goes out as one final
        /// frame.
        /// </summary>
        public Task SendMessage(string message) =>
            _socket.SendAsync(Encoding.UTF8.GetBytes(message ?? ""), WebSocketMessageType.Text, true, CancellationToken.None);

        /// <summary>
        /// Null when the client closed the connection.
        /// </summary>
        public async Task<string> ReceiveMessage()
        {
            // A 20000-byte message takes three reads here: 8192, 8192 and 3616 bytes.
            var buffer = new byte[8192];
            using var message = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                // A close frame ends the read even in the middle of a message, and any bytes
                // already gathered are dropped.
                if (result.MessageType == WebSocketMessageType.Close) return null;
                message.Write(buffer, 0, result.Count);
            } while (!result.EndOfMessage);
            // Decoding only after all reads keeps whole any UTF-8 character split across two
            // reads.
            return Encoding.UTF8.GetString(message.ToArray());
        }
    }
}
