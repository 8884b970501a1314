// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    /// <summary>
    /// A made request with the storage that holds its container.
    /// </summary>
    public interface ICertRequestResult : IShortCertRequestResult
    {
        string VolumeLabel { get; }

        string StorageName { get; }

        int StorageType { get; }
    }
}
