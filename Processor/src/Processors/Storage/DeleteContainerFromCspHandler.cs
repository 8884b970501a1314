/*
 * Deletes a named key container from a local cryptographic provider through
 * _txCrossCrypto.ReenroleManager. The container name arrives Base64-encoded and is decoded as
 * UTF-8 before the call. An empty name or bad Base64 is thrown to the caller, while a failure of
 * the delete itself is logged and returned as text in OutputDto.Result.
 */
using System.Text;
using System.Threading.Tasks;
using System;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.Const;
using Processor.Interfaces.DTO.Storage.DeleteContainerFromCsp;
using System.Diagnostics.CodeAnalysis;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Enums;

namespace Processor.Processors.Storage
{

	public class DeleteContainerFromCspHandler : ProcessHandlerBase<InputDto, OutputDto>
	{
		private readonly ILogger<DeleteContainerFromCspHandler> _logger;
		private readonly ITxCrossCrypto _txCrossCrypto;

		public DeleteContainerFromCspHandler(
			ITxCrossCrypto txCrossCrypto,
			ILogger<DeleteContainerFromCspHandler> logger)
		{
			_txCrossCrypto = txCrossCrypto;
			_logger = logger;
		}

		public override string[] Methods => new[] { MethodNames.DeleteContainerFromCsp };

		public override Task<OutputDto> Handler(InputDto input)
		{
			_logger.LogTrace("Работаем над методом DeleteContainerFromCsp");
			
			if (string.IsNullOrEmpty(input.ContainerName))
				throw new ArgumentException("Перадано пустое описание имени контейнера!");

			// Convert.FromBase64String throws FormatException on malformed input, and this runs
			// before the try block, so that error reaches the caller instead of Result.
			var decodedContainer = Encoding.UTF8.GetString(Convert.FromBase64String(input.ContainerName));
			var output = new OutputDto();

			try
			{
				_logger.LogTrace("Начинаем работу над методом КроссКрипты");
				_txCrossCrypto.ReenroleManager.DeleteContainerFromCsp((CspType)input.LocalCspType, decodedContainer);
			}
			catch (Exception e)
			{
				_logger.LogError(e, "При работе метода DeleteContainerFromCsp произошла ошибка!");
				// On success Result keeps the value the new OutputDto holds, so a failure shows
				// only as this exception message.
				output.Result = e.Message;
            }

            return Task.FromResult(output);
		}
	}
}
