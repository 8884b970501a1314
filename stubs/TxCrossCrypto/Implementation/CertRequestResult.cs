// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using TxCrossCrypto.Interface.Data.ReenroleManager;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// A made request and the storage and container that hold its key.
    /// </summary>
    public class CertRequestResult : ICertRequestResult
    {
        public string ContainerName { get; set; }

        public byte[] BdRequest { get; set; }

        public string VolumeLabel { get; set; }

        public string StorageName { get; set; }

        public int StorageType { get; set; }
    }
}
