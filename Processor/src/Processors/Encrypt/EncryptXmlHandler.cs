/*
 * Encrypts Base64 XML content for one certificate chosen from a Base64 public-key list and a
 * thumbprint list, and returns the XML encryptor's output Base64-encoded.
 */
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Encrypt.EncryptXml;
using System;
using System.IO;
using System.Threading.Tasks;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Support;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Encrypt
{
    public class EncryptXmlHandler : ProcessHandlerBase<EncryptXmlInputDto, EncryptXmlOutputDto>
    {
        public override string[] Methods { get; } = {MethodNames.EncryptXml};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public EncryptXmlHandler(IServiceProvider provider)
            => _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();

        public override async Task<EncryptXmlOutputDto> Handler(EncryptXmlInputDto input)
        {
            // Only Content is checked here; the two key lists are passed on as given.
            if (string.IsNullOrEmpty(input.Content))
                throw new ArgumentException("Передано пустое описание контента для подписи xml!");

            var certInfo =
                CertInfoHelper.GetCertFindParamList(input.PublicKeysArrayBase64, input.PublicKeysArrayThumb);

            await using MemoryStream inputContent =
                new MemoryStream(Convert.FromBase64String(input.Content));
            await using MemoryStream encContent = new MemoryStream();
            inputContent.Position = 0;

            // The certificate is resolved after the input is decoded, so malformed Base64 fails
            // before any lookup. The using declaration disposes it when Handler returns, after the
            // return value is built.
            using var cert = _iTxCrossCrypto.GetCertificate(certInfo, input);
            _iTxCrossCrypto.Encrypt.Xml.Encrypt(inputContent, encContent, cert);
            encContent.Position = 0;
            return new EncryptXmlOutputDto {EncContent = Convert.ToBase64String(encContent.ToArray())};
        }
    }
}
