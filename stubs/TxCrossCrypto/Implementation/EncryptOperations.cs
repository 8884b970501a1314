// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Implementation
{
    public class EncryptOperations
    {
        public Pkcs7Encryptor Pkcs7 { get; init; }
        public RawEncryptor Raw { get; init; }
        public XmlService Xml { get; init; }
        public SoapService Soap { get; init; }
    }
}
