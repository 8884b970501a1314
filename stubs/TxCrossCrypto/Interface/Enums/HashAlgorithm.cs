// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Enums
{
    /// <summary>
    /// Hash algorithms the library computes.
    /// </summary>
    public enum HashAlgorithm
    {
        Unknown = 0,
        GOST_R3411_94,
        GOST_R3411_2012_256,
        GOST_R3411_2012_512,
        SHA1,
        SHA256,
        SHA384,
        SHA512
    }
}
