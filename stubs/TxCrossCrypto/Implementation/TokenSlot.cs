// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using TxCrossCrypto.Interface.Data;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// A token folder's slot and type.
    /// </summary>
    public class TokenSlot : ITokenInfo
    {
        public TokenSlot(ulong slotId, uint tokenType)
        {
            SlotId = slotId;
            TokenType = tokenType;
        }

        public ulong SlotId { get; }

        public uint TokenType { get; }
    }
}
