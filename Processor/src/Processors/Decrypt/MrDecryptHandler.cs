/*
 * Serves the MrDecrypt method by decoding Base64 EncContent into a memory stream and passing it to
 * the Pkcs7 decryptor of the ITxCrossCrypto service resolved from the provider. The decrypted
 * bytes come back Base64-encoded in the output DTO's DecContent.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

using Processor.Interfaces;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Decrypt;
using Processor.Interfaces.DTO.Decrypt.MrDecrypt;

using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Decrypt
{
    public class MrDecryptHandler : ProcessHandlerBase<MrDecryptInputDto,MrDecryptOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { MethodNames.MrDecrypt };
        public MrDecryptHandler(IServiceProvider provider) 
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<MrDecryptOutputDto> Handler(MrDecryptInputDto input)
        {
            #region Валидация и ошибки

            // Null or empty EncContent raises ArgumentException, while non-empty text that is not
            // valid Base64 raises FormatException on the next line.
            if (string.IsNullOrEmpty(input.EncContent)) throw new ArgumentException("Передан пустой контент для дешифровки!");

            #endregion

            await using var inputData = new System.IO.MemoryStream(Convert.FromBase64String(input.EncContent));
            await using var outputStr = new System.IO.MemoryStream();

            inputData.Position = 0;

            // The decryptor writes the plaintext into outputStr, which ToArray then copies in
            // full.
            _iTxCrossCrypto.Decrypt.Pkcs7.Decrypt(inputData, outputStr);

            outputStr.Position = 0;

            return new MrDecryptOutputDto(){DecContent = Convert.ToBase64String(outputStr.ToArray())};
        }
    }
}
