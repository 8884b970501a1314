/*
 * Builds the certificate lookups for a request from the base64 DER certificates and the
 * thumbprints it carries.
 */
using System.Collections.Generic;
using System.Linq;
using TA.TxCrossCrypto.Integration.Interfaces;
using TA.TxCrossCrypto.Integration.Model;

namespace TA.TxCrossCrypto.Integration.Support
{
    public static class CertInfoHelper
    {
        /// <summary>
        /// One lookup per given certificate (base64 DER) and per given thumbprint, in that order.
        /// </summary>
        public static List<CertFindParams> GetCertFindParamList(List<string> publicKeysBase64, List<string> thumbprints)
        {
            // A null list counts as empty, so two nulls give an empty result. For example, keys
            // [a] and thumbprints [x, y] give three lookups: a by certificate, then x and y by
            // thumbprint.
            return (publicKeysBase64 ?? new List<string>())
                   .Select(k => new CertFindParams { TypeToSearchBy = CertParams.publicKeyBase64, DataToSearch = k })
                   .Concat((thumbprints ?? new List<string>())
                           .Select(t => new CertFindParams { TypeToSearchBy = CertParams.personalCertThumb, DataToSearch = t }))
                   .ToList();
        }
    }
}
