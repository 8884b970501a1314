// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    public class CreateContainerDublicateParams
    {
        public string ContainerName { get; set; }
        public CspType LocalProvider { get; set; }
        public string Password { get; set; }
        public StoreLocation StoreLocation { get; set; }
    }
}
