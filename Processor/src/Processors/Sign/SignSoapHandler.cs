/*
 * Signs a SOAP message with one or more XML signers described by a serialized XmlSignerInfo.
 * Handler decodes the Base64 envelope and deserializes the signer description with the injected
 * serializer. It converts that description into XmlSigner objects that carry certificates, signs
 * through Sign.Soap into a memory stream and returns the stream as Base64. This method owns the
 * signers' certificates and disposes them in the finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Processor.Interfaces.DTO.Sign.SignSoap;
using TA.TxCrossCrypto.Integration.Model;
using TA.TxCrossCrypto.Integration.Extensions;
using Transport.Interfaces.Details;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;
using XmlSigner = TxCrossCrypto.Interface.XmlSigner;
using Microsoft.Extensions.DependencyInjection;

namespace Processor.Processors.Sign;

public class SignSoapHandler : ProcessHandlerBase<SignSoapInputDto, SignSoapOutputDto>
{
    private readonly ITxCrossCrypto _iTxCrossCrypto;
    private readonly IJalmevoAgentSerializer _serializer;
    
    public override string[] Methods { get; } = {Interfaces.Const.MethodNames.SignSoap};

    public SignSoapHandler(IServiceProvider provider)
    {
        _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        _serializer = provider.GetService<IJalmevoAgentSerializer>();
    }
    
    public override async Task<SignSoapOutputDto> Handler(SignSoapInputDto input)
    {
        if (string.IsNullOrEmpty(input.ContentB64))
            throw new ArgumentException("Передано пустой описание контента для подписи!");
        if (string.IsNullOrEmpty(input.XmlSigners))
            throw new ArgumentException("Передано пустое описание информации об xml подписантах!");

        await using var inputContent = new MemoryStream(Convert.FromBase64String(input.ContentB64));
        await using var signedContent = new MemoryStream();

        // The list is declared outside try so that finally can dispose whatever certificates were
        // created. It starts as null, so a failure before conversion skips disposal entirely.
        List<XmlSigner> xmlSigners = null;
        try
        {
            inputContent.Position = 0;
            var xmlSignerInfo = _serializer.Deserialize<XmlSignerInfo>(input.XmlSigners);
            xmlSigners = _iTxCrossCrypto.ConvertXmlSigners(xmlSignerInfo, AdditionalCertParams.CreateDefaultInfoFromInputDto(input));
            
            _iTxCrossCrypto.Sign.Soap.Sign(inputContent, signedContent, xmlSigners);
            signedContent.Position = 0;

            return new SignSoapOutputDto {SignContent = Convert.ToBase64String(signedContent.ToArray())};
        }
        finally
        {
            // This runs both on success and when Sign throws; the null-conditional covers failures
            // that happen during deserialization or conversion.
            xmlSigners?.ForEach(xsg => xsg.Certificate.Dispose());
        }
    }
}
