/*
 * Signs XML content. The Base64 input is decoded into a stream, and the certificate is found by
 * thumbprint in the current user's store with a validator built from the input DTO. Sign.Xml.Sign
 * writes the signed document to a second stream, which is returned as Base64. A missing thumbprint
 * or missing content throws a plain Exception before any decoding.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.SignXml;
using TA.TxCrossCrypto.Integration.Model;
using TA.TxCrossCrypto.Integration.Extensions;
using TxCrossCrypto.Interface.Base;
using Microsoft.Extensions.DependencyInjection;

using StoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation;

namespace Processor.Processors.Sign;

public class SignXmlHandler : ProcessHandlerBase<SignXmlInputDto, SignXmlOutputDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    
    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.SignXml};
    
    public SignXmlHandler(IServiceProvider provider)
    {
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
    }

    public override async Task<SignXmlOutputDto> Handler(SignXmlInputDto input)
    {
        if (string.IsNullOrEmpty(input.CertThumb))
            throw new Exception("На подпись не был передан отпечаток сертификата на котором планируется подпись!");
        if (string.IsNullOrEmpty(input.ContentB64))
            throw new Exception("На подпись не был передан контент, который планируется подписывать!");

        await using var inputContent = new MemoryStream(Convert.FromBase64String(input.ContentB64));
        await using var signedContent = new MemoryStream();

        // Rewinding before signing makes Sign read the decoded content from its first byte.
        inputContent.Position = 0;
        
        using var cert = _iTxCrossCrypto.GetCertificateByThumbprint(input.CertThumb, input.StoreName,
            _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input)), StoreLocation.CurrentUser);
        
        // The using declaration keeps the certificate undisposed until Handler returns, so it
        // stays usable for the whole signing call.
        _iTxCrossCrypto.Sign.Xml.Sign(inputContent, signedContent, cert);
        signedContent.Position = 0;
        
        return new SignXmlOutputDto {SignContent = Convert.ToBase64String(signedContent.ToArray())};
    }
}
