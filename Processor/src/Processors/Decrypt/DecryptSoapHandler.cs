/*
 * Decrypts Base64 SOAP content. Certificate search parameters are built from the public-key and
 * thumbprint lists, and the matching certificates are loaded. The SOAP decryptor writes plaintext
 * into a memory stream, which is returned Base64-encoded. Each loaded certificate is disposed once
 * decryption finishes or fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Decrypt.DecryptSoap;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Support;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace Processor.Processors.Decrypt
{
    public class DecryptSoapHandler : ProcessHandlerBase<DecryptSoapInputDto, DecryptSoapOutputDto>
    {
        public override string[] Methods { get; } = {MethodNames.DecryptSoap};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public DecryptSoapHandler(IServiceProvider provider)
            => _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();

        public override async Task<DecryptSoapOutputDto> Handler(DecryptSoapInputDto input)
        {
            if (string.IsNullOrEmpty(input.Content))
                throw new ArgumentException("Передан пустой контент для дешифровки soap!");
            
            // Candidates come from the Base64 key list and the thumbprint list together, and the
            // whole list of found certificates is handed to the decryptor.
            var certFindParams =  CertInfoHelper.GetCertFindParamList(input.PublicKeysArrayBase64, input.PublicKeysArrayThumb);

            // Loaded before try, so if the lookup throws there is nothing to dispose. Once it
            // returns, finally owns every element.
            List<X509Certificate2Tx> certs = _iTxCrossCrypto.GetCertificates(certFindParams, input);

            try
            {
                await using MemoryStream inputContent =
                    new MemoryStream(Convert.FromBase64String(input.Content));
                await using MemoryStream decContent = new MemoryStream();
                inputContent.Position = 0;

                _iTxCrossCrypto.Decrypt.Soap.Decrypt(inputContent, decContent, certs);
                decContent.Position = 0;

                // The return value is built before finally runs, so the certificates are still
                // undisposed throughout decryption.
                return new DecryptSoapOutputDto {DecContent = Convert.ToBase64String(decContent.ToArray())};
            }
            finally
            {
                certs.ForEach(cert => cert.Dispose());
            }
        }
    }
}
