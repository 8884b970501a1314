/*
 * Lists the key storages that _txCrossCrypto reports for one provider type and maps each into a
 * StorageInfo for the response. The name is copied both as is and as Base64 of its bytes, and
 * token data is copied only for storages that carry it. One StorageInfo is added per reported
 * storage, in the order returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Processor.Interfaces.Const;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Enums;
using Processor.Interfaces.DTO.Storage.Common;
using Processor.Interfaces.DTO.Storage.GetStoragesInfo;
using System.Diagnostics.CodeAnalysis;

namespace Processor.Processors.Storage
{

	public class GetStoragesInfoHandler : ProcessHandlerBase<InputDto, OutputDto>
	{
		private readonly ITxCrossCrypto _txCrossCrypto;
		private readonly ILogger<GetStoragesInfoHandler> _logger;

		public GetStoragesInfoHandler(
			ITxCrossCrypto txCrossCrypto,
			ILogger<GetStoragesInfoHandler> logger)
		{
			_txCrossCrypto = txCrossCrypto;
			_logger = logger;
		}

		public override string[] Methods => new[] { MethodNames.GetStoragesInfo };

		public override Task<OutputDto> Handler(InputDto input)
		{
			_logger.LogTrace($"Получаем информацию о хранилищах с типом [{input.LocalCspType}]");
			// The integer from the request is cast straight to CspType.
			var storagesList = _txCrossCrypto.ReenroleManager.GetStoragesInfo((CspType)input.LocalCspType);
			
			var output = new OutputDto { Storages = new List<StorageInfo>() };
			foreach (var storage in storagesList)
			{
				var storageModel = new StorageInfo
				{
					HasSpace = storage.HasSpace,
					Name = storage.Name,
					VolumeLabel = storage.VolumeLabel,
					Type = storage.Type
				};

				if (!string.IsNullOrEmpty(storage.Name))
				{
					// конвертируем во избежание проблем с кодировкой(в т.ч. ошибка при кодировании в json и всяких base64)
					storageModel.NameBase64 = Convert.ToBase64String(Encoding.Default.GetBytes(storage.Name));
				}
				else
				{
					// A null or empty name leaves NameBase64 unset, but the storage is still added
					// to the list.
					_logger.LogWarning("Передано пустое наименование хранилища!");
				}

				// Only TokenType and SlotId are copied; with no token, TokenInfo stays unset.
				if (storage.TokenInfo != null)
				{
					storageModel.TokenInfo = new TokenInfo
					{
						TokenType = storage.TokenInfo.TokenType,
						SlotId = storage.TokenInfo.SlotId
					};
				}

				output.Storages.Add(storageModel);
			}

			return Task.FromResult(output);
		}
    }
}
