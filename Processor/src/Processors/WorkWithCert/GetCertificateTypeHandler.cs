/*
 * Reports, as a number, which hash algorithm a certificate given by its public part uses. A null
 * or empty Cert is rejected with ArgumentException before any lookup. The certificate is obtained
 * through a validator built from the input and is disposed when Handler returns.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Processor.Interfaces.DTO.CertOperation.GetCertificateType;
using TA.TxCrossCrypto.Integration.Extensions;
using TA.TxCrossCrypto.Integration.Model;
using TxCrossCrypto.Interface.Base;

namespace Processor.Processors.WorkWithCert
{
    public class GetCertificateTypeHandler : ProcessHandlerBase<GetCertificateTypeInputDto, GetCertificateTypeOutputDto>
    {
        private readonly ITxCrossCrypto _iTxCrossCrypto;

        public override string[] Methods { get; } = {global::Processor.Interfaces.Const.MethodNames.GetCertificateType};


        public GetCertificateTypeHandler(System.IServiceProvider provider)
        {
            _iTxCrossCrypto = provider.GetService<ITxCrossCrypto>();
        }

        public override Task<GetCertificateTypeOutputDto> Handler(GetCertificateTypeInputDto input)
        {
            if (string.IsNullOrEmpty(input.Cert))
                throw new ArgumentException($"Передано пустое описание публичной части сертификата для получения информации о тип сертификата!");

            using var cert = _iTxCrossCrypto.GetCertificateByPublicKey(input.Cert,
                _iTxCrossCrypto.CreateValidator(
                                  AdditionalCertParams.CreateDefaultInfoFromInputDto(input)));

                // GOST R 34.11-2012 with 256-bit output maps to 1 and the 512-bit variant maps to
                // 2. Any other algorithm, including other GOST hashes, maps to 0.
                var convertType = cert.HashAlgorithm switch
                {
                    TxCrossCrypto.Interface.Enums.HashAlgorithm.GOST_R3411_2012_256 => 1,
                    TxCrossCrypto.Interface.Enums.HashAlgorithm.GOST_R3411_2012_512 => 2,
                    _ => 0
                };

                return Task.FromResult(new GetCertificateTypeOutputDto {Type = convertType});
        }
    }
}
