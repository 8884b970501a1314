// Stand-in for the outside crypto library TxCrossCrypto (see README): a working replacement built on served packages.
using TxCrossCrypto.Interface.Enums;

namespace TxCrossCrypto.Implementation
{
    /// <summary>
    /// Hash algorithm of a certificate, read from its signature algorithm OID.
    /// </summary>
    public static class HashAlgorithmOids
    {
        public static HashAlgorithm FromSignatureOid(string oid) => oid switch
        {
            "1.2.643.2.2.3"                                  => HashAlgorithm.GOST_R3411_94,
            "1.2.643.7.1.1.3.2"                              => HashAlgorithm.GOST_R3411_2012_256,
            "1.2.643.7.1.1.3.3"                              => HashAlgorithm.GOST_R3411_2012_512,
            "1.2.840.113549.1.1.5" or "1.2.840.10040.4.3"
                or "1.2.840.10045.4.1"                       => HashAlgorithm.SHA1,
            "1.2.840.113549.1.1.11" or "1.2.840.10045.4.3.2" => HashAlgorithm.SHA256,
            "1.2.840.113549.1.1.12" or "1.2.840.10045.4.3.3" => HashAlgorithm.SHA384,
            "1.2.840.113549.1.1.13" or "1.2.840.10045.4.3.4" => HashAlgorithm.SHA512,
            _                                                => HashAlgorithm.Unknown
        };

        /// <summary>
        /// True for the GOST R 34.11 family.
        /// </summary>
        public static bool IsGost(HashAlgorithm algorithm) =>
            algorithm is HashAlgorithm.GOST_R3411_94 or HashAlgorithm.GOST_R3411_2012_256 or HashAlgorithm.GOST_R3411_2012_512;
    }
}
