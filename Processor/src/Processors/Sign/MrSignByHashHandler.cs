/*
 * Signs a precomputed hash as PKCS#7. The certificate is located by thumbprint in the current
 * user's store, through a validator built from the input. SignByHash then writes the signature
 * into a memory stream, which is returned as Base64. The hash itself arrives Base64-encoded in
 * Content.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.MrSignByHash;
using Helpers.Strings;
using TxCrossCrypto.Interface.Base;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using Microsoft.Extensions.DependencyInjection;

using StoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation;

namespace Processor.Processors.Sign;

public class MrSignByHashHandler : ProcessHandlerBase<MrSignByHashInputDto, MrSignByHashOutDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    
    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.MrSignByHash};

    public MrSignByHashHandler(IServiceProvider provider)
    {
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
    }
    
    public override async Task<MrSignByHashOutDto> Handler(MrSignByHashInputDto input)
    {
        if (string.IsNullOrEmpty(input.CertThumb))
            throw new Exception("Не задан отпечаток сертификата подписи!");
        // Content is checked with the IsBase64 helper instead of an emptiness test. Like the
        // thumbprint check above, a failure throws a plain Exception rather than
        // ArgumentException.
        if (!input.Content.IsBase64())
            throw new Exception("Не удалось преобразовать content из base64 !");

        await using var outData = new MemoryStream();

        // The using declaration keeps the certificate alive through SignByHash and disposes it
        // when Handler returns.
        using var cert = _iTxCrossCrypto.GetCertificateByThumbprint(input.CertThumb, input.StoreName, 
            _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input)), StoreLocation.CurrentUser);
        
        _iTxCrossCrypto.Sign.Pkcs7.SignByHash(Convert.FromBase64String(input.Content), outData, cert);
        outData.Position = 0;
        
        return new MrSignByHashOutDto { SignContent = Convert.ToBase64String(outData.ToArray()) };
    }
}
