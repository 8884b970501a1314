// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Interface
{
    /// <summary>
    /// Decides whether a certificate may be handed out.
    /// </summary>
    public interface ICertificateTxValidator
    {
        bool IsValid(X509Certificate2Tx certificate);
    }
}
