/*
 * Verifies a detached PKCS#7 signature over Base64 content without naming a signer certificate.
 * The verification result is converted to a CheckSignBaseDto through ConvertCheckSignResult, using
 * the input's store name. Both fields must be non-empty, and each is decoded into its own memory
 * stream before verification.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.CheckSign.MrCheckSign;
using Processor.Interfaces.DTO.Sign.Common;
using TA.TxCrossCrypto.Integration.Extensions;
using TxCrossCrypto.Interface.Base;
using Microsoft.Extensions.DependencyInjection;

namespace Processor.Processors.Sign.Check;

public class MrCheckSignHandler : ProcessHandlerBase<MrCheckSignInputDto, CheckSignBaseDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.MrCheckSign};
    
    public MrCheckSignHandler(IServiceProvider provider)
    {
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
    }

    public override async Task<CheckSignBaseDto> Handler(MrCheckSignInputDto input)
    {
        if (string.IsNullOrEmpty(input.Content))
            throw new ArgumentException("Передан пустой контент для проверки подписи!");
        if (string.IsNullOrEmpty(input.SgnContent))
            throw new ArgumentException("Передан пустой контент подписи для проверки подписи!");

        await using var contentStream = new MemoryStream(Convert.FromBase64String(input.Content));
        await using var sgnContentMem = new MemoryStream(Convert.FromBase64String(input.SgnContent));

        contentStream.Position = 0;
        sgnContentMem.Position = 0;
        
        // Only the content and the signature are passed, so the signer certificate is not chosen
        // by this method.
        var checkSignResult = _iTxCrossCrypto.VerifySign.Pkcs7.VerifyDetached(contentStream, sgnContentMem);

        // StoreName goes to the converter only; it plays no part in the verification call above.
        return _iTxCrossCrypto.ConvertCheckSignResult(checkSignResult, input.StoreName);
    }
}
