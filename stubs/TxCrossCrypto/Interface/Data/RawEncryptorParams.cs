// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data
{
    /// <summary>
    /// Session key (wrapped for the recipient) and IV of a raw encryption.
    /// </summary>
    public class RawEncryptorParams
    {
        public byte[] SessionKey { get; set; }

        public byte[] InitializeVector { get; set; }
    }
}
