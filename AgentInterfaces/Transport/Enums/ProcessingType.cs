namespace Transport.Interfaces.Enums
{
    /// <summary>
    /// How a password handler reaches the user.
    /// </summary>
    public enum ProcessingType
    {
        /// <summary>
        /// Through the client's websocket connection
        /// </summary>
        ByWebSocket = 1
    }
}
