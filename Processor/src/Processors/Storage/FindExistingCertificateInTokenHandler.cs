/*
 * Looks up the certificate already present on a given token and returns only its expiry time as
 * text. The incoming token description is converted with TxCrossTokenInfo.ConvertTokenInfo, and a
 * null TokenInfo is rejected before any lookup.
 */
using System;
using System.Threading.Tasks;
using TxCrossCrypto.Interface.Base;
using Processor.Interfaces.Const;
using TA.TxCrossCrypto.Integration.Model;
using Processor.Interfaces.DTO.Storage.FindCerInToken;

namespace Processor.Processors.Storage
{

	public class FindExistingCertificateInTokenHandler : ProcessHandlerBase<InputDto, OutputDto>
	{
		private readonly ITxCrossCrypto _txCrossCrypto;

		public FindExistingCertificateInTokenHandler(
			ITxCrossCrypto txCrossCrypto)
		{
			_txCrossCrypto = txCrossCrypto;
		}

		public override string[] Methods => new[] { MethodNames.FindExistingCertificateInToken };

		public override Task<OutputDto> Handler(InputDto input)
		{
			if (input.TokenInfo == null)
			{
				throw new Exception("Переданы не правильные данные о токене. Они пустые!");
			}

			using var cert = _txCrossCrypto.ReenroleManager.FindExistingCertificateInToken(TxCrossTokenInfo.ConvertTokenInfo(input.TokenInfo));
			// With no certificate found, cert is null and Result is null; otherwise NotAfter is
			// written in the round-trip "O" format. The certificate is disposed when Handler
			// returns.
			var notAfter = cert?.NotAfter.ToString("O");
			return Task.FromResult(new OutputDto { Result = notAfter });
		}
    }
}
