// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    /// <summary>
    /// A made request (PKCS#10, DER) and the container that holds its key.
    /// </summary>
    public interface IShortCertRequestResult
    {
        string ContainerName { get; }

        byte[] BdRequest { get; }
    }
}
