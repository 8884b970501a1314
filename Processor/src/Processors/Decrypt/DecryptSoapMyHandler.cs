/*
 * Serves the DecryptSoapMy method by turning Base64 text from the input DTO into bytes and passing
 * them to the Soap decryptor of the ITxCrossCrypto service taken from the provider. The decrypted
 * bytes are returned Base64-encoded in DecContent.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Decrypt;
using Processor.Interfaces.DTO.Decrypt.DecryptSoapMy;

using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Decrypt
{
    public class DecryptSoapMyHandler : ProcessHandlerBase<DecryptSoapMyInputDto,DecryptSoapMyOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { MethodNames.DecryptSoapMy };
        public DecryptSoapMyHandler(IServiceProvider provider) 
        {
            // GetService returns null rather than throwing when ITxCrossCrypto is not registered.
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<DecryptSoapMyOutputDto> Handler(DecryptSoapMyInputDto input)
        {
            #region Валидация и ошибки

            // Null or empty Content is rejected before any decoding.
            if (string.IsNullOrEmpty(input.Content)) throw new ArgumentException("Передан пустой контент для дешифровки формата soap!");

            #endregion

            // Non-empty text that is not valid Base64 makes FromBase64String throw FormatException
            // here.
            await using var inputContent = new System.IO.MemoryStream(Convert.FromBase64String(input.Content));
            await using var decContent = new System.IO.MemoryStream();

            inputContent.Position = 0;
            // The decryptor reads the encrypted stream and writes its plaintext into decContent.
            _iTxCrossCrypto.Decrypt.Soap.Decrypt(inputContent, decContent);

            decContent.Position = 0;

            return new DecryptSoapMyOutputDto(){DecContent = Convert.ToBase64String(decContent.ToArray())};
        }
    }
}
