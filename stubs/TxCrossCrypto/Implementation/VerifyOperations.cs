// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Implementation
{
    public class VerifyOperations
    {
        public Pkcs7Signer Pkcs7 { get; init; }
        public SoapService Soap { get; init; }
    }
}
