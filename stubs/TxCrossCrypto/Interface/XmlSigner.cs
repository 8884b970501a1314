// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TxCrossCrypto.Interface
{
    /// <summary>
    /// One signer of a SOAP message: its certificate, the Security header's actor and the
    /// Signature element's id.
    /// </summary>
    public class XmlSigner
    {
        public X509Certificate2Tx Certificate { get; set; }

        public string Actor { get; set; }

        public string Id { get; set; }
    }
}
