/*
 * Strips the signature wrapper from a PKCS#7 signed message and returns the embedded content. The
 * Base64 input is decoded into one memory stream, and the crypto service's PKCS#7 component writes
 * the unpacked data into a second stream. That second stream is then re-encoded as Base64 for the
 * reply.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Support.MrUnpackSignedFile;
using TxCrossCrypto.Interface;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Support
{
    public class MrUnpackSignedFileHandler : ProcessHandlerBase<MrUnpackSignedFileInputDto, MrUnpackSignedFileOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = { MethodNames.MrUnpackSignedFile };

        public MrUnpackSignedFileHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<MrUnpackSignedFileOutputDto> Handler(MrUnpackSignedFileInputDto input)
        {
            // Null or empty input is rejected with an ArgumentException before any decoding is
            // tried.
            if (string.IsNullOrEmpty(input.SgnData))
                throw new ArgumentException("Передан пустой контент для распаковки подписанного контента!");

            // Both streams are declared with await using, so they are disposed asynchronously only
            // after the output bytes have been copied into the reply.
            await using var inputData = new MemoryStream(Convert.FromBase64String(input.SgnData));
            
            inputData.Position = 0;

            await using var exportedData = new MemoryStream();
            // The input stream is read from position zero and the unpacked bytes are appended to
            // the empty output stream.
            _iTxCrossCrypto.VerifySign.Pkcs7.UnpackSignedFile(inputData, exportedData);
            exportedData.Position = 0;

            return new MrUnpackSignedFileOutputDto
            {
                UnpackData = Convert.ToBase64String(exportedData.ToArray())
            };
        }
    }
}
