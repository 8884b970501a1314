// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using System.Security.Cryptography.X509Certificates;
using TxCrossCrypto.Implementation;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Interface.Base
{
    /// <summary>
    /// The library's entry point.
    /// </summary>
    public interface ITxCrossCrypto
    {
        TxHash Hash { get; }

        SignOperations Sign { get; }

        VerifyOperations VerifySign { get; }

        EncryptOperations Encrypt { get; }

        DecryptOperations Decrypt { get; }

        TxReenroleManager ReenroleManager { get; }

        ITxCertStore OpenStore(StoreLocation location, string storeName);

        CspVersion GetCspVersion(CspType cspType);
    }
}
