// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data.ReenroleManager
{
    /// <summary>
    /// One subject alternative name of a request: its kind (email, dns, upn, uri, ip) and value.
    /// </summary>
    public class SubjectAltName
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
