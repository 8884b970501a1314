// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data
{
    /// <summary>
    /// A recipient of enveloped data, by issuer and serial number.
    /// </summary>
    public class RecipientInfoTx
    {
        public string Issuer { get; set; }

        public string SerialNumber { get; set; }
    }
}
