// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Collections.Generic;

namespace TxCrossCrypto.Interface.Data.CheckSignDto
{
    /// <summary>
    /// Result of a signature check, one entry per signer.
    /// </summary>
    public interface IVerifyResult
    {
        List<SignerVerifyInfo> Signers { get; }
    }
}
