/*
 * Encrypts Base64 content as PKCS#7 for the certificates found from the public-key and thumbprint
 * lists, and returns the result Base64-encoded. Inputs are validated first. The certificate list
 * is then loaded and used inside try, and finally disposes each certificate whether or not
 * encryption succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Encrypt.MrEncrypt;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Support;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace Processor.Processors.Encrypt
{
    public class MrEncryptHandler : ProcessHandlerBase<MrEncryptInputDto, MrEncryptOutDto>
    {
        public override string[] Methods { get; } = {MethodNames.MrEncrypt};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public MrEncryptHandler(IServiceProvider provider)
            => _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();

        public override async Task<MrEncryptOutDto> Handler(MrEncryptInputDto input)
        {
            if (string.IsNullOrEmpty(input.Content))
                throw new ArgumentException("Передано пустое описание контента для шифрования!");

            // A null list counts as empty, and at least one list must hold an entry. For example,
            // with PublicKeysArrayBase64 null and two thumbprints, 0 == 0 is true but 2 == 0 is
            // false, so the check passes.
            if ((input.PublicKeysArrayBase64?.Count ?? 0) == 0 && (input.PublicKeysArrayThumb?.Count ?? 0) == 0)
                throw new Exception("Elements publicKeysArrayThumb and publicKeysArrayBase64 not found");

            await using MemoryStream inputContent =
                new MemoryStream(Convert.FromBase64String(input.Content));
            await using MemoryStream encContent = new MemoryStream();

            // Starts as null so finally can tell whether GetCertificates returned. If it throws,
            // the null-conditional call skips disposal.
            List<X509Certificate2Tx> certificates = null;
            try
            {
                inputContent.Position = 0;
                var certInfo = CertInfoHelper.GetCertFindParamList(
                    input.PublicKeysArrayBase64, input.PublicKeysArrayThumb);
                certificates = _iTxCrossCrypto
                    .GetCertificates(certInfo, input);
                _iTxCrossCrypto.Encrypt.Pkcs7.Encrypt(inputContent, encContent, certificates);
                encContent.Position = 0;
            }
            finally
            {
                certificates?.ForEach(cert => cert.Dispose());
            }

            // Reads encContent after finally has run. The streams stay open until the method's
            // await using scope ends.
            return new MrEncryptOutDto {EncContent = Convert.ToBase64String(encContent.ToArray())};
        }
    }
}
