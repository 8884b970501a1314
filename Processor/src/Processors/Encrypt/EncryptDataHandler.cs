/*
 * Encrypts raw Base64 content for EncryptData and EncryptData2. It returns the ciphertext together
 * with the session key and initialization vector that the raw encryptor generated, all
 * Base64-encoded. Two helpers resolve the recipient and sender certificates, each with its own
 * validator built from the input. The method name decides whether the recipient is found in a
 * store or built from supplied certificate data. The three outputs match the inputs that
 * DecryptDataHandler requires.
 */
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Encrypt.EncryptData;
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace Processor.Processors.Encrypt
{
    public class EncryptDataHandler : ProcessHandlerBase<EncryptDataInputDto, EncryptDataOutputDto>
    {
        public override string[] Methods { get; } = {MethodNames.EncryptData, MethodNames.EncryptData2};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public EncryptDataHandler(IServiceProvider provider)
            => _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();

        public override async Task<EncryptDataOutputDto> Handler(EncryptDataInputDto input)
        {
            if (string.IsNullOrEmpty(input.Base64Content))
                throw new ArgumentException("Передан пустой контент для шифрования!");

            await using MemoryStream inputContent =
                new MemoryStream(Convert.FromBase64String(input.Base64Content));
            await using MemoryStream encContent = new MemoryStream();
            inputContent.Position = 0;


            using X509Certificate2Tx recipientParam = GetRecipientInf(input);
            using X509Certificate2Tx senderCertParam = GetSenderInf(input);

            // res carries the generated session key and vector. Without them the ciphertext cannot
            // be passed to DecryptData, which rejects empty values.
            var res = _iTxCrossCrypto.Encrypt.Raw.EncryptData(inputContent, encContent, senderCertParam, recipientParam);
            encContent.Position = 0;

            return new EncryptDataOutputDto
            {
                Base64InitializationVector = Convert.ToBase64String(res.InitializeVector),
                Base64SessionKey = Convert.ToBase64String(res.SessionKey),
                Base64EncryptedData = Convert.ToBase64String(encContent.ToArray()),
            };
        }

        /// <summary>
        /// Called after GetRecipientInf, so if the sender lookup throws, the recipient's using
        /// declaration still disposes the recipient certificate.
        /// </summary>
        private X509Certificate2Tx GetSenderInf(EncryptDataInputDto input)
        {
            var validator =
                _iTxCrossCrypto.CreateValidator
                    (AdditionalCertParams.CreateDefaultInfoFromInputDto(input));

            // A non-empty thumbprint takes precedence; otherwise the serial number is looked up in
            // the same store.
            return !string.IsNullOrEmpty(input.SenderCertificateThumbprint)
                ? _iTxCrossCrypto
                    .GetCertificateByThumbprint(input.SenderCertificateThumbprint, input.StoreName, validator)
                : _iTxCrossCrypto
                    .GetCertificateBySerialNumber(input.SenderCertificateSerialNumber, input.StoreName, validator);
        }

        private X509Certificate2Tx GetRecipientInf(EncryptDataInputDto input)
        {
            var validator =
                _iTxCrossCrypto.CreateValidator
                    (AdditionalCertParams.CreateDefaultInfoFromInputDto(input));

            // The match ignores case. EncryptData finds the recipient in StoreName by thumbprint,
            // or by serial number when there is no thumbprint. Any other routed name, which here
            // is EncryptData2, builds the recipient from certificate data.
            if (input.MethodName.Equals(MethodNames.EncryptData, StringComparison.InvariantCultureIgnoreCase))
                return !string.IsNullOrEmpty(input.RecipientCertificateThumbprint)
                    ? _iTxCrossCrypto.GetCertificateByThumbprint
                        (input.RecipientCertificateThumbprint, input.StoreName, validator)
                    : _iTxCrossCrypto
                        .GetCertificateBySerialNumber(input.RecipientCertificateSerialNumber, input.StoreName, validator);
            else
                return _iTxCrossCrypto
                    .GetCertificateByPublicKey(input.Base64ConrecipientCertificateDatatent, validator);
        }
    }
}
