// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data
{
    /// <summary>
    /// A token by its slot.
    /// </summary>
    public interface ITokenInfo
    {
        ulong SlotId { get; }

        uint TokenType { get; }
    }
}
