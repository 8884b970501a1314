// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Collections.Generic;

namespace TxCrossCrypto.Interface.Data.CheckSignDto
{
    public class VerifyResult : IVerifyResult
    {
        public List<SignerVerifyInfo> Signers { get; } = new List<SignerVerifyInfo>();
    }
}
