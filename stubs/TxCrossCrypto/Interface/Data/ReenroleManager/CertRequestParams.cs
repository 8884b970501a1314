// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    /// <summary>
    /// A certificate request whose key goes into a container of the local storage.
    /// </summary>
    public class CertRequestParams
    {
        public string DN { get; set; }
        public string EKU { get; set; }
        public bool ExportedKey { get; set; }
        public int IdentificationKind { get; set; }
        public CspType LocalProvider { get; set; }
        public int Months { get; set; }
        public string Password { get; set; }
        public StoreLocation StoreLocation { get; set; }
        public string StorageName { get; set; }
        public List<SubjectAltName> AltNames { get; set; }
    }
}
