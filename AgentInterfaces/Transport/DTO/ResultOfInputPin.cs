namespace Transport.Interfaces.DTO
{
    /// <summary>
    /// What the user answered to a PIN request.
    /// </summary>
    public class ResultOfInputPin
    {
        public ResultOfInputPin(bool success, string pin)
        {
            Success = success;
            Pin = pin;
        }

        public bool Success { get; }

        public string Pin { get; }
    }
}
