// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Collections.Generic;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    /// <summary>
    /// A certificate request whose key goes into a container on a token.
    /// </summary>
    public class TokenCertRequestParams
    {
        public ITokenInfo TokenInfo { get; set; }
        public int IdentificationKind { get; set; }
        public CspType LocalProvider { get; set; }
        public string EKU { get; set; }
        public string DN { get; set; }
        public List<SubjectAltName> AltNames { get; set; }
    }
}
