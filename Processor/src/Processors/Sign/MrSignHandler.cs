/*
 * Creates a PKCS#7 signature with the content embedded for Base64 input. The method opens the
 * named current-user store itself and finds the signing certificate with FindByThumb and a
 * validator from the input DTO, instead of calling GetCertificateByThumbprint. It then signs into
 * a memory stream and returns that stream as Base64.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.MrSign;
using TA.TxCrossCrypto.Integration.Model;
using TA.TxCrossCrypto.Integration.Extensions;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;
using Microsoft.Extensions.DependencyInjection;

using StoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation;

namespace Processor.Processors.Sign;

public class MrSignHandler : ProcessHandlerBase<MrSignInputDto, MrSignOutputDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;

    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.MrSign};

    public MrSignHandler(IServiceProvider provider)
    {
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
    }
    
    public override async Task<MrSignOutputDto> Handler(MrSignInputDto input)
    {
        if (string.IsNullOrEmpty(input.CertThumb))
            throw new ArgumentException("Передано пустое описание отпечатка сертификата для подписи!");
        if (string.IsNullOrEmpty(input.Content))
            throw new ArgumentException("Передано пустое описание контента для подписи!");
        
        await using var inputData = new MemoryStream(Convert.FromBase64String(input.Content));
        await using var outputData = new MemoryStream();
        
        // The store is opened and the certificate found before the content stream is rewound; this
        // order has no effect here, because only Sign reads inputData.
        ITxCertStore store = _iTxCrossCrypto.OpenStore(StoreLocation.CurrentUser, input.StoreName);
        using var cert = store.FindByThumb(input.CertThumb, _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input)));

        inputData.Position = 0;
        // With isDetached set to false, the output envelope holds the signed content as well as
        // the signature.
        const bool isDetached = false;
        
        _iTxCrossCrypto.Sign.Pkcs7.Sign(inputData, outputData, cert, isDetached);
        outputData.Position = 0;

        return new MrSignOutputDto
        {
            SignContent = Convert.ToBase64String(outputData.ToArray())
        };
    }
}
