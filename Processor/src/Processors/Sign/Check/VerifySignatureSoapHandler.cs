/*
 * Checks the signature embedded in a Base64-encoded SOAP message. The raw result from Soap.Verify
 * is converted into the common check-sign form using the request's store name. Three of its fields
 * are then copied into the SOAP-specific response.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Sign.Common;
using Processor.Interfaces.DTO.Sign.CheckSign.VerifySignatureSoap;
using TA.TxCrossCrypto.Integration.Extensions;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Sign.Check
{
    public class VerifySignatureSoapHandler : ProcessHandlerBase<VerifySignatureSoapInputDto, VerifySignatureSoapOutputDto>
    {
        public override string[] Methods { get; } = {   MethodNames.VerifySignatureSoap };

        private readonly ITxCrossCrypto _iTxCrossCrypto;
        
        public VerifySignatureSoapHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }
        
        public override async Task<VerifySignatureSoapOutputDto> Handler(VerifySignatureSoapInputDto input)
        {
            // Null or empty content fails here with ArgumentException. Malformed Base64 fails on
            // the next line with FormatException.
            if (string.IsNullOrEmpty(input.ContentB64)) throw new ArgumentException("Не передан контент для проверки валидности подписи SOAP!");
            await using var sgnContentMem = new MemoryStream(Convert.FromBase64String(input.ContentB64));

            sgnContentMem.Position = 0;
                
            var verifyResult = _iTxCrossCrypto.VerifySign.Soap.Verify(sgnContentMem);
            // The same conversion is used by MrCheckSignWithCertHandler, so both handlers report
            // validity, count and signature info in the same shape.
            var checkSignResult = _iTxCrossCrypto.ConvertCheckSignResult(verifyResult, input.StoreName);
                
            // Only IsSignOk, SgnsCount and SgnsInfo reach the response.
            return new VerifySignatureSoapOutputDto
            {
                IsSignOk = checkSignResult.IsSignOk,
                SgnsCount = checkSignResult.SgnsCount,
                SgnsInfo = checkSignResult.SgnsInfo
            };
        }
    }
}
