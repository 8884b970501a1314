/*
 * Hashes Base64 content with the hash algorithm of a certificate found through the crypto service,
 * and returns the digest as Base64. One handler serves two method names: MrCalcHashCert searches
 * by subject name taken from Cert, and any other name searches by personal certificate thumbprint
 * taken from CertThumb. The certificate is used only to choose the algorithm and is disposed when
 * Handler returns.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Hash.MrCalcHashCert;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Interfaces;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.Hash
{
    public class MrCalcHashCertHandler : ProcessHandlerBase<MrCalcHashCertInputDto, MrCalcHashCertOutputDto>
    {
        /// <summary>
        /// Both names are routed to this handler. GetCertificate tells them apart through
        /// input.MethodName, not through this array.
        /// </summary>
        public override string[] Methods { get; } = {   MethodNames.MrCalcHashCert,
                                                        MethodNames.MrCalcHashThumb};

        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public MrCalcHashCertHandler(IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override async Task<MrCalcHashCertOutputDto> Handler(MrCalcHashCertInputDto input)
        {
            await using var inputStreamContent = new MemoryStream(Convert.FromBase64String(input.Content));
            inputStreamContent.Position = 0;
            
            // The using declaration disposes the certificate at method exit, after CalcHash has
            // read its HashAlgorithm.
            using var cert = GetCertificate(input);
            
            return new MrCalcHashCertOutputDto
            {
                HashContent = Convert.ToBase64String(_iTxCrossCrypto.Hash.CalcHash(inputStreamContent, cert.HashAlgorithm))
            };

        }
        
        private TxCrossCrypto.Interface.Data.InternalAbstract.X509Certificate2Tx GetCertificate(MrCalcHashCertInputDto input)
        {
            // The comparison ignores case, so "mrcalchashcert" also selects the subject-name
            // search. Every other value, including MrCalcHashThumb, falls through to the
            // thumbprint search. A null MethodName throws NullReferenceException.
            return input.MethodName.Equals(MethodNames.MrCalcHashCert, StringComparison.InvariantCultureIgnoreCase)
                ? _iTxCrossCrypto.GetCertificateBySearchType(input, new CertFindParams
                {
                    TypeToSearchBy = CertParams.subjectName, DataToSearch = input.Cert
                })
                : _iTxCrossCrypto.GetCertificateBySearchType(input, 
                    new CertFindParams
                    {
                        TypeToSearchBy = CertParams.personalCertThumb, DataToSearch = input.CertThumb
                    });

        }
    }
}
