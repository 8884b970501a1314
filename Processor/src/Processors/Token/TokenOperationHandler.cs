/*
 * Routes four token method names (sign, sign attach, sign by hash, decrypt) to a single handler
 * that rejects every call with NotSupportedException.
 */
using System;
using System.Threading.Tasks;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.BaseInfo;
using TA.TxCrossCrypto.Integration.Model;

namespace Processor.Processors.Token
{
    public class TokenOperationHandler : ProcessHandlerBase<MinimalInputUniversalObjectDto, object>
    {
        public override Task<object> Handler(MinimalInputUniversalObjectDto input)
        {
            // The message joins all four names with commas, whichever of them was called, and the
            // input is never read.
            var message = $"Methods {string.Join(", ",Methods)} are not supported in this version of JalmevoAgent";
            throw new NotSupportedException(message);
        }

        public override string[] Methods { get; } =
        {
            MethodNames.TokenSign, MethodNames.TokenSignAttach, MethodNames.TokenSignByHash, MethodNames.TokenDecrypt
        };
    }
}
