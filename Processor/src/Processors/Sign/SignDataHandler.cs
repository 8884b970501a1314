/*
 * Produces a raw signature over Base64 content with Sign.Raw.SignData. It returns the signature
 * alongside the signer certificate's RawData bytes, both Base64-encoded, so the caller receives
 * the signature and the certificate in one response. The certificate is looked up by thumbprint in
 * the current user's store, with a validator built from the input DTO. Empty inputs throw a plain
 * Exception rather than ArgumentException.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.SignData;
using TA.TxCrossCrypto.Integration.Model;
using TA.TxCrossCrypto.Integration.Extensions;
using TxCrossCrypto.Interface.Base;
using Microsoft.Extensions.DependencyInjection;

using StoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation;

namespace Processor.Processors.Sign;

public class SignDataHandler : ProcessHandlerBase<SignDataInputDto, SignDataOutputDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    
    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.SignData};

    public SignDataHandler(IServiceProvider provider)
    {
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
    }
    
    public override async Task<SignDataOutputDto> Handler(SignDataInputDto input)
    {
        if (string.IsNullOrEmpty(input.Base64Content))
            throw new Exception("Передано пустое описание контента для подписи!");
        if (string.IsNullOrEmpty(input.SignerCertificateThumbprint))
            throw new Exception("Передано пустое описание сертификата для подписи!");

        await using var inputDataInStream = new MemoryStream(Convert.FromBase64String(input.Base64Content));
        if (inputDataInStream.CanSeek) inputDataInStream.Position = 0; //иначе нечего будет подписывать
        await using var outMem = new MemoryStream();

        using var cert = _iTxCrossCrypto.GetCertificateByThumbprint(input.SignerCertificateThumbprint, input.StoreName, 
            _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input)), StoreLocation.CurrentUser);
        
        _iTxCrossCrypto.Sign.Raw.SignData(inputDataInStream, outMem, cert);
        outMem.Position = 0;
        
        // Both fields are taken while cert is still alive; the using declaration disposes it only
        // after this return value is built.
        return new SignDataOutputDto
        {
            Base64Signature = Convert.ToBase64String(outMem.ToArray()), //подпись base64 (конверт)
            Base64SenderPublicKey = Convert.ToBase64String(cert.RawData) //открытая часть сертификата ключа отправителя
        };
    }
}
