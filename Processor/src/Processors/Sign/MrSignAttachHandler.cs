/*
 * Produces a PKCS#7 signature in detached mode for Base64 content and serves two method names.
 * Where the signing certificate is loaded from depends on the method name and on IDoclinerStatus.
 * Handler validates the input, decodes the content, loads the certificate through
 * LoadX509Certificate, signs into a memory stream and returns that stream as Base64. Dependencies
 * arrive by constructor injection instead of through IServiceProvider.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Sign.MrSignAttach;
using Processor.Interfaces.Support;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.InternalAbstract;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;

using StoreLocation = System.Security.Cryptography.X509Certificates.StoreLocation;

namespace Processor.Processors.Sign;

public class MrSignAttachHandler : ProcessHandlerBase<MrSignAttachInputDto, MrSignAttachOutputDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    private readonly IDoclinerStatus _dcStatus;
    
    /// <summary>
    /// Both names reach the same Handler; only LoadX509Certificate tells them apart, by
    /// input.MethodName.
    /// </summary>
    public override string[] Methods { get; } = {MethodNames.MrSignAttach, MethodNames.SignAttach};

    public MrSignAttachHandler(ITxCrossCrypto txCrossCrypto, IDoclinerStatus dcStatus)
    {
        _iTxCrossCrypto = txCrossCrypto;
        _dcStatus = dcStatus;
    }
    
    public override async Task<MrSignAttachOutputDto> Handler(MrSignAttachInputDto input)
    {
        if (string.IsNullOrEmpty(input.Content))
            throw new ArgumentException("Не передан контент для подписи!");
        if (string.IsNullOrEmpty(input.CertThumb))
            throw new ArgumentException("Не передан отпечаток сертификата для подписи!");
        
        await using var inputContent = new MemoryStream(Convert.FromBase64String(input.Content));
        await using var signedContent = new MemoryStream();
        
        inputContent.Position = 0;
        // Signing with detached mode set to true means SignContent carries the signature without
        // the signed content embedded.
        const bool detachedMode = true;
        
        using var cert = LoadX509Certificate(input);
        _iTxCrossCrypto.Sign.Pkcs7.Sign(inputContent, signedContent, cert, detachedMode);
        signedContent.Position = 0;

        return new MrSignAttachOutputDto { SignContent = Convert.ToBase64String(signedContent.ToArray()) };
    }

    /// <summary>
    /// Chooses the store for the thumbprint lookup. MrSignAttach always searches the current user's
    /// store. SignAttach uses the machine store when _dcStatus.Exist is true and the current user's
    /// store otherwise. Each branch builds its validator from the same input DTO.
    /// </summary>
    private X509Certificate2Tx LoadX509Certificate(MrSignAttachInputDto input)
    {
        if (input.MethodName.Equals(MethodNames.MrSignAttach))
            return _iTxCrossCrypto.GetCertificateByThumbprint(input.CertThumb, input.StoreName,
                _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input)), StoreLocation.CurrentUser);
        
        return _dcStatus.Exist ? _iTxCrossCrypto.GetCertificateByThumbprintInMachineStore(input.CertThumb, input.StoreName,
            _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input))) : 
            _iTxCrossCrypto.GetCertificateByThumbprint(input.CertThumb, input.StoreName,
                _iTxCrossCrypto.CreateValidator(AdditionalCertParams.CreateDefaultInfoFromInputDto(input)), StoreLocation.CurrentUser);
    }
}
