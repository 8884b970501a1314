/*
 * Verifies a detached PKCS#7 signature over Base64 content against certificates located from the
 * request's public keys or thumbprints. The outcome is converted into CheckSignBaseDto. Content
 * and signature are required, and the certificates are disposed in a finally block whether or not
 * verification throws.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Sign.CheckSign.MrCheckSignWithCert;
using Processor.Interfaces.DTO.Sign.Common;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Support;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Data.CheckSignDto;
using TxCrossCrypto.Interface.Data.InternalAbstract;

namespace Processor.Processors.Sign.Check
{
    public class MrCheckSignWithCertHandler : ProcessHandlerBase<MrCheckSignWithCertInputDto, CheckSignBaseDto>
    {
        public override string[] Methods { get; } = {   MethodNames.MrCheckSignWithCert };

        private readonly ITxCrossCrypto _iTxCrossCrypto;
        
        public MrCheckSignWithCertHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }
        public override async Task<CheckSignBaseDto> Handler(MrCheckSignWithCertInputDto input)
        {
            // Both checks run before any decoding, so a null or empty string fails with
            // ArgumentException rather than a Base64 error.
            if (string.IsNullOrEmpty(input.Content)) throw new ArgumentException("Не передан оригинальный контент для проверки подписи!");
            if (string.IsNullOrEmpty(input.SgnContent)) throw new ArgumentException("Не передана контент подписи для проверки подписи!");

            // CertInfoHelper combines the Base64 public keys and the thumbprints into one list of
            // search parameters for GetCertificates.
            var certFindParams = CertInfoHelper.GetCertFindParamList(input.PublicKeysArrayBase64, input.PublicKeysArrayThumb);

            await using var contentStream = new MemoryStream(Convert.FromBase64String(input.Content));
            await using var sgnContentStream = new MemoryStream(Convert.FromBase64String(input.SgnContent));

            // Starting at null lets the finally block skip disposal when GetCertificates throws
            // before returning a list.
            List<X509Certificate2Tx> certs = null;
            IVerifyResult checkSignResult;
            try
            {
                // New streams already start at 0. The resets fix the read start before
                // VerifyDetached consumes both streams.
                contentStream.Position = 0;
                sgnContentStream.Position = 0;
                //поиск сертификата известным нам способом
                certs = _iTxCrossCrypto.GetCertificates(certFindParams, input);
                //проверка подписи    
                checkSignResult = _iTxCrossCrypto.VerifySign.Pkcs7.VerifyDetached(contentStream, sgnContentStream, certs);
            }
            finally
            {
                // Each found certificate is disposed here, so they are released before
                // ConvertCheckSignResult runs.
                certs?.ForEach(cert=>cert.Dispose());
            }

            // The conversion uses only the verify result and StoreName, not the disposed
            // certificates.
            return _iTxCrossCrypto.ConvertCheckSignResult(checkSignResult, input.StoreName);
        }
    }
}
