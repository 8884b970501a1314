// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Implementation
{
    public class DecryptOperations
    {
        public Pkcs7Encryptor Pkcs7 { get; init; }
        public RawEncryptor Raw { get; init; }
        public SoapService Soap { get; init; }
    }
}
