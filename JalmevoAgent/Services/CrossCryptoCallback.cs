using System.Collections.Generic;
using System.Linq;
using TA.TxCrossCrypto.Interfaces;
using Transport.Interfaces;
using Transport.Interfaces.Enums;

namespace JalmevoAgent.Services
{
    /// <summary>
    /// The crypto library's way to the user, one per connection: until the client says it can
    /// take PIN requests, nobody answers them.
    /// </summary>
    public class CrossCryptoCallback : ICrossCryptoCallback
    {
        private readonly IEnumerable<IPasswordHandler> _passwordHandlers;
        private bool _clientHandling;

        public CrossCryptoCallback(IEnumerable<IPasswordHandler> passwordHandlers)
        {
            _passwordHandlers = passwordHandlers;
        }

        public void SwitchBehaviourToClientHandling() => _clientHandling = true;

        public string GetPin(string tokenType, uint pinMaxLength, int inputTryLeft, int maxTryCount, bool wrongLastInput)
        {
            if (!_clientHandling) return null;
            var handler = _passwordHandlers.FirstOrDefault(h => h.ProcessingType == ProcessingType.ByWebSocket);
            var result = handler?.TryGetPasswordFromUser(tokenType, pinMaxLength, inputTryLeft, maxTryCount, wrongLastInput);
            return result is { Success: true } ? result.Pin : null;
        }
    }
}
