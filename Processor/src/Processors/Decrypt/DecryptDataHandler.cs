/*
 * Decrypts raw encrypted content for the DecryptData and DecryptData2 methods. Three Base64 inputs
 * are checked, and the ciphertext is decoded into a stream. Sender and recipient certificates are
 * resolved through the injected crypto service with one shared validator, then passed with the
 * session key and initialization vector to the raw decryptor. The method name decides how the
 * sender certificate is found, and the plaintext is returned Base64-encoded. The key and vector
 * are the values EncryptDataHandler returns as Base64SessionKey and Base64InitializationVector.
 */
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Decrypt.DecryptData;
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace Processor.Processors.Decrypt
{
    public class DecryptDataHandler : ProcessHandlerBase<DecryptDataInputDto, DecryptDataOutputDto>
    {
        /// <summary>
        /// Both method names route here, and Handler tells them apart by input.MethodName.
        /// </summary>
        public override string[] Methods { get; } = {MethodNames.DecryptData, MethodNames.DecryptData2};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public DecryptDataHandler(IServiceProvider provider)
            => _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();

        public override async Task<DecryptDataOutputDto> Handler(DecryptDataInputDto input)
        {
            // All three Base64 inputs are checked before any decoding, so an empty one fails with
            // ArgumentException before the crypto call. Non-empty but malformed Base64 still
            // throws FormatException from Convert.FromBase64String.
            if (string.IsNullOrEmpty(input.Base64SessionKey))
                throw new ArgumentException(
                    "Передан пустой контент сессионного ключа для расшифровки!");

            if (string.IsNullOrEmpty(input.Base64InitializationVector))
                throw new ArgumentException(
                    "Передан пустой контент вектора инициализации для расшифровки!");

            if (string.IsNullOrEmpty(input.Base64EncryptedContent))
                throw new ArgumentException(
                    "Передан пустой контент для расшифровки!");

            await using MemoryStream inputContent =
                new MemoryStream(Convert.FromBase64String(input.Base64EncryptedContent));
            await using MemoryStream decContent = new MemoryStream();
            inputContent.Position = 0;

            // Declared outside try so that finally can dispose it. It stays null if the lookup
            // throws, which is why the dispose is null-conditional.
            X509Certificate2Tx senderCertInfo = null;
            var certificateTxValidator = 
                _iTxCrossCrypto.CreateValidator
                    (AdditionalCertParams.CreateDefaultInfoFromInputDto(input));
            try
            {
                // The match ignores case: DecryptData2 identifies the sender by certificate data,
                // and any other name identifies it by thumbprint in StoreName.
                if (input.MethodName.Equals(MethodNames.DecryptData2, StringComparison.InvariantCultureIgnoreCase))
                {
                    senderCertInfo = _iTxCrossCrypto.GetCertificateByPublicKey(input.SenderCertificateData, certificateTxValidator);
                }
                else
                {
                    senderCertInfo = _iTxCrossCrypto
                        .GetCertificateByThumbprint(input.SenderCertificateThumbprint, input.StoreName, certificateTxValidator);
                }

                // The recipient certificate is always looked up by thumbprint, and the using
                // declaration disposes it at the end of the try block.
                using var receiverCertInfo = _iTxCrossCrypto
                    .GetCertificateByThumbprint(input.RecipientCertificateThumbprint, input.StoreName, certificateTxValidator);
                RawEncryptorParams encryptParams = new RawEncryptorParams
                {
                    SessionKey = Convert.FromBase64String(input.Base64SessionKey),
                    InitializeVector = Convert.FromBase64String(input.Base64InitializationVector)
                };

                _iTxCrossCrypto.Decrypt.Raw.Decrypt(inputContent, decContent, senderCertInfo, receiverCertInfo,
                    encryptParams);
                decContent.Position = 0;
            }
            finally
            {
                senderCertInfo?.Dispose();
            }

            return new DecryptDataOutputDto {DecryptedData = Convert.ToBase64String(decContent.ToArray())};
        }
    }
}
