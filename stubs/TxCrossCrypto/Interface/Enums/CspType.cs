// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Enums
{
    /// <summary>
    /// Provider types, numbered as the client sends them.
    /// </summary>
    public enum CspType
    {
        Rsa = 1,

        /// <summary>
        /// The installed provider, whatever its type
        /// </summary>
        CpCsp = 0,
        Gost2001 = 75,
        Gost2012_256 = 80,
        Gost2012_512 = 81
    }
}
