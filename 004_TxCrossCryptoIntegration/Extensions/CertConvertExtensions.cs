using System;
using System.Collections.Generic;
using Processor.Interfaces.DTO.CertOperation.Common;
using Processor.Interfaces.DTO.CertOperation.LoadAllCerts;
using Processor.Interfaces.DTO.Storage.Common;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace TA.TxCrossCrypto.Integration.Extensions
{
    /// <summary>
    /// Certificates as the reply DTOs describe them.
    /// </summary>
    public static class CertConvertExtensions
    {
        public static StoredCertInfos ConvertIStoredCertToOutputDto(List<X509Certificate2Tx> certificates, ITxCertStore store) =>
            throw new NotSupportedException(nameof(ConvertIStoredCertToOutputDto));

        public static List<CertDescription> ConvertCertsToLoadAllCertFormat(List<X509Certificate2Tx> certificates) =>
            throw new NotSupportedException(nameof(ConvertCertsToLoadAllCertFormat));

        public static TokenInfo ConvertTokenInfo(ITokenInfo tokenInfo) =>
            tokenInfo == null ? null : new TokenInfo { SlotId = tokenInfo.SlotId, TokenType = tokenInfo.TokenType };
    }
}
