using TA.TxCrossCrypto.Integration.Interfaces;

namespace TA.TxCrossCrypto.Integration.Model
{
    /// <summary>
    /// One certificate to look up.
    /// </summary>
    public class CertFindParams
    {
        public CertParams TypeToSearchBy { get; set; }

        public string DataToSearch { get; set; }
    }
}
