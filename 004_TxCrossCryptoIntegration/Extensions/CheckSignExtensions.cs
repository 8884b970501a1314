using System;
using Processor.Interfaces.DTO.Sign.Common;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.CheckSignDto;

namespace TA.TxCrossCrypto.Integration.Extensions
{
    public static class CheckSignExtensions
    {
        /// <summary>
        /// The library's signature check as the reply DTO; the store serves signer certificates
        /// the signature does not carry.
        /// </summary>
        public static CheckSignBaseDto ConvertCheckSignResult(this ITxCrossCrypto crypto, IVerifyResult verifyResult, string storeName) =>
            throw new NotSupportedException(nameof(ConvertCheckSignResult));
    }
}
