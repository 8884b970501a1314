/*
 * Encrypts Base64 SOAP content using recipient certificates drawn from one pair of lists and a
 * sender certificate drawn from a second pair. CertInfoHelper turns each pair into search
 * parameters, and GetCertificate turns those into one certificate. The SOAP encryptor writes into
 * a memory stream, which is returned Base64-encoded.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Encrypt.EncryptSoap;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Support;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Encrypt
{
    public class EncryptSoapHandler : ProcessHandlerBase<EncryptSoapInputDto, EncryptSoapOutputDto>
    {
        public override string[] Methods { get; } = {MethodNames.EncryptSoap};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public EncryptSoapHandler(IServiceProvider provider)
            => _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();

        public override async Task<EncryptSoapOutputDto> Handler(EncryptSoapInputDto input)
        {
            if (string.IsNullOrEmpty(input.Content))
                throw new ArgumentException("Передано пустое описание для шифрования контента soap!");

            var certInfo =
                CertInfoHelper.GetCertFindParamList(input.PublicKeysArrayBase64, input.PublicKeysArrayThumb);
            // The Sender-suffixed lists describe the sender. The unsuffixed lists describe the
            // recipient, which is passed first to Encrypt.
            var senderCertInfo =
                CertInfoHelper.GetCertFindParamList(input.PublicKeysArrayBase64Sender, input.PublicKeysArrayThumbSender);
            // Certificates are resolved before the content is decoded, so a lookup failure
            // surfaces before a malformed Base64 error. Both are disposed when Handler returns.
            using var certParam = _iTxCrossCrypto.GetCertificate(certInfo, input);
            using var senderCertParam = _iTxCrossCrypto.GetCertificate(senderCertInfo, input);

            await using MemoryStream inputContent =
                new MemoryStream(Convert.FromBase64String(input.Content));
            await using MemoryStream encContent = new MemoryStream();
            inputContent.Position = 0;
            _iTxCrossCrypto.Encrypt.Soap.Encrypt(inputContent, encContent, certParam, senderCertParam);
            encContent.Position = 0;
            return new EncryptSoapOutputDto
            {
                EncContent = Convert.ToBase64String(encContent.ToArray())
            };
        }
    }
}
