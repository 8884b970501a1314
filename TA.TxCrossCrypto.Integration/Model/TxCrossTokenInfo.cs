using Processor.Interfaces.DTO.Storage.Common;
using TxCrossCrypto.Interface.Data;

namespace TA.TxCrossCrypto.Integration.Model
{
    /// <summary>
    /// The request's token as the library takes it.
    /// </summary>
    public class TxCrossTokenInfo : ITokenInfo
    {
        public ulong SlotId { get; set; }

        public uint TokenType { get; set; }

        /// <summary>
        /// Null when the request names no token.
        /// </summary>
        public static TxCrossTokenInfo ConvertTokenInfo(TokenInfo tokenInfo) =>
            tokenInfo == null ? null : new TxCrossTokenInfo { SlotId = tokenInfo.SlotId, TokenType = tokenInfo.TokenType };
    }
}
