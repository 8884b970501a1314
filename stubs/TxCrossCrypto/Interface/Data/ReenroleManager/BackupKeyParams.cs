// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    public class BackupKeyParams
    {
        public StoreLocation StoreLocation { get; set; }
        public int BackupCount { get; set; }
        public bool BothStores { get; set; }
        public string ContainerName { get; set; }
        public CspType LocalProvider { get; set; }
        public string ResponderPassword { get; set; }
        public string SenderPassword { get; set; }
        public string StorageName { get; set; }
    }
}
