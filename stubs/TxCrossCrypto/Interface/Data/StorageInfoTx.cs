// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data
{
    /// <summary>
    /// A key storage: the local one or a token.
    /// </summary>
    public class StorageInfoTx
    {
        public string Name { get; set; }

        public string VolumeLabel { get; set; }

        public int Type { get; set; }

        public bool HasSpace { get; set; }

        public ITokenInfo TokenInfo { get; set; }
    }
}
