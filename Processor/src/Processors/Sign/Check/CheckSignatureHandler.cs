/*
 * Verifies a detached PKCS#7 signature over Base64-encoded content for one signer certificate,
 * which is looked up by thumbprint in the current user's store. Handler first rejects empty
 * inputs. It then decodes the content and the signature into separate memory streams and resolves
 * the certificate through a validator built from the input DTO. Finally it reduces the
 * verification result to a single Correct flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.CheckSign.CheckSignature;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.InternalAbstract;
using Microsoft.Extensions.DependencyInjection;

using StoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation;

namespace Processor.Processors.Sign.Check;

public class CheckSignatureHandler : ProcessHandlerBase<CheckSignatureInputDto, CheckSignatureOutputDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    
    /// <summary>
    /// These are the method names routed to this handler; here there is only the signature-check
    /// method.
    /// </summary>
    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.CheckSignature};
    
    public CheckSignatureHandler(IServiceProvider provider)
    {
        // GetService returns null when the service is not registered, so the field can be null;
        // the failure then surfaces only inside Handler.
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
    }

    public override async Task<CheckSignatureOutputDto> Handler(CheckSignatureInputDto input)
    {
        if (string.IsNullOrEmpty(input.SignerCertificateThumbprint)) 
            throw new ArgumentException("Передан пустой отпечаток сертификата для проверки подписи!");
        if (string.IsNullOrEmpty(input.Base64Content)) 
            throw new ArgumentException("Передан пустой контент для проверки подписи!");
        if (string.IsNullOrEmpty(input.Base64Signature)) 
            throw new ArgumentException("Передан пустой контент подписи для проверки подписи!");

        // Convert.FromBase64String throws FormatException on malformed Base64, so bad content or
        // signature fails here, before the crypto layer is reached.
        await using var contentStream = new MemoryStream(Convert.FromBase64String(input.Base64Content));
        await using var signatureStream = new MemoryStream(Convert.FromBase64String(input.Base64Signature));

        contentStream.Position = 0;
        signatureStream.Position = 0;
        
        using var cert = _iTxCrossCrypto.GetCertificateByThumbprint(input.SignerCertificateThumbprint, input.StoreName, 
            _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input)), StoreLocation.CurrentUser);
        
        // The looked-up certificate is passed as the only entry of the certificate list handed to
        // the verifier.
        var res = _iTxCrossCrypto.VerifySign.Pkcs7.VerifyDetached(contentStream, signatureStream, new List<X509Certificate2Tx> {cert});

        // Correct is true only when every signer reported in the result has IsValidSign set.
        return new CheckSignatureOutputDto { Correct = res.Signers.All(signer => signer.IsValidSign)};
    }
}
