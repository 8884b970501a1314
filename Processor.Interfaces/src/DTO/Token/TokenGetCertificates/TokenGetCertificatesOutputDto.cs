/*
 * TokenGetCertificates response based on StoredCertInfos.
 */
using System.Collections.Generic;
using Processor.Interfaces.DTO.CertOperation.Common;

namespace Processor.Interfaces.DTO.Token.TokenGetCertificates
{
    public class TokenGetCertificatesOutputDto: StoredCertInfos
    {
        /// <summary>
        /// Certificates starts empty, so a response without certificates serializes an empty array.
        /// </summary>
        public TokenGetCertificatesOutputDto()
        {
            Certificates = new List<CertDesc>();
        }
    }
}
