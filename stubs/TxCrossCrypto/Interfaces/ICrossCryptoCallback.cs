// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TA.TxCrossCrypto.Interfaces
{
    /// <summary>
    /// The library's way back to the program, for a token PIN.
    /// </summary>
    public interface ICrossCryptoCallback
    {
        /// <summary>
        /// From now on the PIN is asked of the client.
        /// </summary>
        void SwitchBehaviourToClientHandling();

        /// <summary>
        /// Asks for a token's PIN; null when nobody can answer.
        /// </summary>
        string GetPin(string tokenType, uint pinMaxLength, int inputTryLeft, int maxTryCount, bool wrongLastInput);
    }
}
