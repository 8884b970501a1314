/*
 * Checks a PKCS#7 signature against a precomputed hash rather than the original content. The hash
 * and the signature both arrive as Base64, and the signature is streamed to VerifyDetachedByHash.
 * The raw result is then mapped to a CheckSignBaseDto by ConvertCheckSignResult, using the
 * requested store name. No signer certificate is supplied up front.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.CheckSign.MrCheckSignByHash;
using Processor.Interfaces.DTO.Sign.Common;
using TA.TxCrossCrypto.Integration.Extensions;
using TxCrossCrypto.Interface.Base;
using Microsoft.Extensions.DependencyInjection;

namespace Processor.Processors.Sign.Check;

public class MrCheckSignByHashHandler : ProcessHandlerBase<MrCheckSignByHashInputDto, CheckSignBaseDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.MrCheckSignByHash};
    
    public MrCheckSignByHashHandler(IServiceProvider provider)
    {
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
    }

    public override async Task<CheckSignBaseDto> Handler(MrCheckSignByHashInputDto input)
    {
        if (string.IsNullOrEmpty(input.SgnContent))
            throw new ArgumentException("Передан пустой контент подписи для проверки!");
        if (string.IsNullOrEmpty(input.HashContent))
            throw new ArgumentException("Передан пустой контент хеша для проверки!");

        await using var inputSgnData = new MemoryStream(Convert.FromBase64String(input.SgnContent));
        inputSgnData.Position = 0;
        
        // The hash is decoded inline, so a malformed HashContent throws FormatException only here,
        // after the signature has already been decoded.
        var checkSignResult = _iTxCrossCrypto.VerifySign.Pkcs7.VerifyDetachedByHash(Convert.FromBase64String(input.HashContent), inputSgnData);

        return _iTxCrossCrypto.ConvertCheckSignResult(checkSignResult, input.StoreName);
    }
}
