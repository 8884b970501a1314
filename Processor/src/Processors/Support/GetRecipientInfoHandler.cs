/*
 * Lists the recipients of an encrypted message. The Base64 content is decoded into a memory
 * stream, and the crypto service opens a certificate store named by the caller in the current-user
 * location. That store then reports which recipients the content was encrypted for. Each recipient
 * is returned as a pair of issuer and serial number.
 */
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Support.GetRecipientInfo;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Support
{
    public class GetRecipientInfoHandler : ProcessHandlerBase<GetRecipientInfoInputDto, GetRecipientInfoOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { MethodNames.GetRecipientInfo };

        public GetRecipientInfoHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<GetRecipientInfoOutputDto> Handler(GetRecipientInfoInputDto input)
        {
            // Null and empty content fail here, before decoding; malformed Base64 still throws a
            // FormatException from Convert.FromBase64String.
            if (string.IsNullOrEmpty(input.Base64EncryptedContent))
                throw new ArgumentException("Передано пустое описание зашифрованного контента для получения информации о получателях!");

            await
            using var inputContent = new MemoryStream(Convert.FromBase64String(input.Base64EncryptedContent));
            
            // A MemoryStream built over a byte array already starts at position zero, so the store
            // reads from the first byte.
            inputContent.Position = 0;
            var store = _iTxCrossCrypto.OpenStore(StoreLocation.CurrentUser, input.StoreName);
            var recipientInfo = store.GetRecipientInfo(inputContent);

            // ToList on an empty recipient sequence yields an empty list, so the reply carries no
            // entries rather than null.
            return new GetRecipientInfoOutputDto
            {
                Recipients = recipientInfo
                    .Select(recipient => new RecepientInfo {Issuer = recipient.Issuer, SerialNumber = recipient.SerialNumber}).ToList()
            };
        }
    }
}
