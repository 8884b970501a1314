// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface.Data.InternalAbstract;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    public class InstallCertificateParams
    {
        public ITokenInfo TokenInfo { get; set; }
        public string ContainerName { get; set; }
        public string Password { get; set; }
        public StoreLocation StoreLocation { get; set; }
        public CspType LocalProvider { get; set; }
        public bool RemoveOtherFromToken { get; set; }
        public X509Certificate2Tx Certificate { get; set; }
    }
}
