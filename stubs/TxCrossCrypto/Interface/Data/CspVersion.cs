// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
namespace TxCrossCrypto.Interface.Data
{
    public class CspVersion
    {
        public string ProvName { get; set; }

        public uint MajorVer { get; set; }

        public uint MinorVer { get; set; }
    }
}
