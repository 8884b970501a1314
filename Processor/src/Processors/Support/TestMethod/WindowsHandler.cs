/*
 * Supplies the Windows implementations of the test-method checks, which read and write the
 * registry and call the Crypto Pro license object over COM. Each check catches its own exceptions,
 * logs them and returns a message, null or an error status instead of throwing. The shared
 * txCrossCrypto supplies the provider version used for the license lookup.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Linq;
using Helpers.Business;
using Helpers.Exceptions;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Processor.Interfaces.Const;
using Processor.Processors.Support.TestMethod.Helpers;
using Processor.Processors.Support.TestMethod.Models;
using TxCrossCrypto.Interface.Base;
using TxCrossCrypto.Interface.Enums;
using Processor.Interfaces.Support;
using JalmevoAgent.Interfaces.SystemInfo;

namespace Processor.Processors.Support.TestMethod
{
	public class WindowsHandler : BaseHandler
	{
		private readonly ILogger<WindowsHandler> _logger;

		public WindowsHandler(
			ILoggerFactory loggerFactory,
			ITxCrossCrypto txCrossCrypto,
			IDoclinerStatus dcExistStatus,
			IEnvironmentInfo envInfo)
			: base(loggerFactory.CreateLogger<BaseHandler>(), txCrossCrypto, dcExistStatus, envInfo)
		{
			_logger = loggerFactory.CreateLogger<WindowsHandler>();
		}

		public override SupportPlatform SupportPlatform => SupportPlatform.Windows;

		protected override string DetectIeVersion()
		{
			const string emptyVersion = "Не удалось проверить версию Internet Explorer!";
			const string emptyKeyVersion = "Не удалось проверить версию Internet Explorer! " +
				"Не найдено значение Version для ключа IE в реестре.";

			try
			{
				// The key is opened read-only under HKLM; a missing key returns the generic text
				// plus a "not found" suffix.
				using var ieRegistryKey = Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Internet Explorer");
				if (ieRegistryKey == null)
				{
					return emptyVersion + " Ключ не найден в реестре.";
				}
				
				// A Version value that exists but is not a string is treated the same as a missing
				// one.
				if (ieRegistryKey.GetValue("Version") is string keyVersion)
					return keyVersion;

				return emptyKeyVersion;
			}
			catch (Exception e)
			{
				const string message = "Возникла ошибка при извлечении версии IE из реестра!";
				_logger.LogError(e, message);
				return message;
			}
		}

		/// <summary>
		/// Works only in HKCU, so it affects just the user the agent runs as. The key is opened
		/// writable and created if absent, and the method returns the success text even when the
		/// value was already 2.
		/// </summary>
		protected override string TrustJalmevoDomain()
		{
			try
			{
				var currentUser = Registry.CurrentUser;
				var zoneMapPath = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\ZoneMap\Domains\jalmevo.ru";

				// получаем ветку указанного субдомена
				using var domainKey = currentUser.OpenSubKey(zoneMapPath, true)
					?? currentUser.CreateSubKey(zoneMapPath);
				
				// Reached only when both opening and creating the key yield null.
				if (domainKey == null)
				{
					return "Не удалось добавить URL в доверенные узлы!";
				}
				
				// получаем значение параметра хранящего dwValue для значения https для поддомена 
				var dwValue = domainKey.GetValue("https");

				// значение по умолчанию = 0, при добавлении в Доверенные узлы = 2
				if ((dwValue == null) || (Convert.ToInt32(dwValue) != 2))
				{
					// Записываем ключ dwValue следующий раз будет браться оттуда значение
					domainKey.SetValue("https", 2, RegistryValueKind.DWord);
				}

				return "https://*.jalmevo.ru добавлен в доверенные узлы.";
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Возникла ошибка при добавлении https://*.jalmevo.ru в доверенные узлы!");
				
				return "Возникла ошибка при добавлении https://*.jalmevo.ru в доверенные узлы!";
			}
		}

		protected override bool? GetRgnStatus()
		{
			try
			{
				// проверка наличия компонента DSCH
				var subkey = @"Software\Crypto Pro\Cryptography\CurrentVersion\Random";
				// The choice follows the bitness of the operating system, not of the agent
				// process.
				if (Environment.Is64BitOperatingSystem)
					subkey = @"Software\WOW6432Node\Crypto Pro\Cryptography\CurrentVersion\Random";

				// Компонент на 32-битной винде находится по пути HKLM\SOFTWARE\Crypto Pro\Cryptography\CurrentVersion\Random
				// У 64-битных стоит по пути HKLM\Software\Wow6432Node\Crypto Pro\Cryptography\CurrentVersion\Random path.
				using var subdomainsRegistryKey = Registry.LocalMachine.OpenSubKey(subkey);
				// Набор подразделов в ключе random
				return subdomainsRegistryKey?.GetSubKeyNames()
					.Any(subKeyName =>
					{
						// Если есть ключ с Default означает что подключен USB-ключ с ДСЧ на борту
						using var subKey = subdomainsRegistryKey.OpenSubKey($@"{subKeyName}\Default");
						// Any stops at the first subkey with a Default child. The result is null
						// when the Random key is missing, and false when it has no subkeys or none
						// of them has Default.
						return subKey != null;
					});
			}
			catch (Exception e)
			{
				// Логируем ошибку
				_logger.LogError(e, "Во время проверки на наличие установленного ДСЧ в Крипто Про произошла ошибка!");
				// Неопредленное значение при проверке ДСЧ
				return null;
			}
		}

		protected override bool? CheckCpLicense()
		{
			try
			{
				// With throwOnError true, a failed lookup throws and the catch below returns null.
				var cpCspType = Type.GetTypeFromCLSID(GetCpCspClsId(), true);

				if (cpCspType == null)
				{
					_logger.LogWarning("Не удалось получить тип объекта описания версии крипто про!");
					return null;
				}

				var cpCspObj = Activator.CreateInstance(cpCspType);
				var cspVersion = txCrossCrypto.GetCspVersion(CspType.CpCsp);
				// Example: a provider version with MajorVer 5 and MinorVer 0 joins to "5.0". An
				// unmapped version passes null as the product code.
				var productCode = CpCspProductCodes.GetProductCodeByVersion(string.Join('.', cspVersion.MajorVer, cspVersion.MinorVer));
				var parameters = new object[] { productCode };
				// The method is invoked late-bound on the COM object, and its result must unbox to
				// DateTime or the cast throws into the catch.
				var dateTimeExpire = (DateTime) cpCspType.InvokeMember(
					"GetExpireDate",
					BindingFlags.InvokeMethod,
					null,
					cpCspObj,
					parameters);

				// An OA date of 0 is read as a license with no end date.
				var oaDate = dateTimeExpire.ToOADate();
                _logger.LogTrace($"Результат проверки лицензии крипто про [{dateTimeExpire}] ToOADate:[{oaDate}]");

                // to-oa = 0 - без срока действия
                if (oaDate == 0)
					return true;

				// текущая дата больше даты окончания лицензии - false
				if (DateTime.UtcNow.ToOADate() > oaDate)
					return false;
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Ошибка при проверки лицензии Крипто про!");
			}

			// Reached both for a license whose end date is still in the future and after any
			// exception, so null does not tell these cases apart.
			return null;
		}

		protected override CheckCpResult CheckCp()
		{
			var result = new CheckCpResult();
			try
			{
				// On a 64-bit OS the provider registers under the 32-bit view (WOW6432Node), as in
				// GetRgnStatus.
				var installKeyPath = @"SOFTWARE\Microsoft\Cryptography\Defaults\Provider\Crypto-Pro GOST R 34.10-2001 Cryptographic Service Provider";
				if (Environment.Is64BitOperatingSystem)
					installKeyPath = @"SOFTWARE\Wow6432Node\Microsoft\Cryptography\Defaults\Provider\Crypto-Pro GOST R 34.10-2001 Cryptographic Service Provider";

                // -- Запрашиваем вычисление параметров ключа --//
                using var cspKey = Registry.LocalMachine.OpenSubKey(installKeyPath, RegistryKeyPermissionCheck.ReadSubTree);
				// A missing provider key ends the check with IntServiceCheckError and leaves
				// StoreKeyInMemory null.
				if (cspKey is null)
				{
					result.CheckCpCode = CheckCpStatus.IntServiceCheckError;
					result.CheckCpMessage = "Не удалось проверить параметр хранения ключей службы Крипто-Про.";
					return result;
				}

				var cpModuleName = (string?)cspKey.GetValue("CP Module Name");

				// при работе ds в памяти (ds в памяти возможно только в версии КриптоПРО не ниже 4.0.9861)
				if (cpModuleName is not null && string.Equals(cpModuleName, "cpcspr.dll", StringComparison.InvariantCultureIgnoreCase))
				{
					// The flag is only ever set to true; any other module name leaves it null, not
					// false.
					result.StoreKeyInMemory = true;
				}

				result.CheckCpCode = CheckCpStatus.Ok;
				result.CheckCpMessage = "";
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Ошибка при проверки крипто про!");
				// Unknown is used for any exception, and the message adds all inner exception
				// messages.
				result.CheckCpCode = CheckCpStatus.Unknown;
				result.CheckCpMessage = "При проверке параметров Крипто-Про произошла ошибка: " + e.GetAllInnerExceptionMessage() + ".";
			}

			return result;
		}

		private Guid GetCpCspClsId()
		{
			var l = -1;
			foreach (var licenseName in CpCspLicenseNames.GetLicenseNames())
			{
				// The listed ProgIds are tried in order, and the first one whose HRESULT is 0
				// (S_OK) supplies the class id.
				l = CheckCspLicenseAdapter.CLSIDFromString(licenseName, out var clsId);
				if (l == 0)
					return clsId;
			}

			// When every name fails, the message carries the HRESULT of the last attempt.
			throw new Exception($"Не удалось найти CPCSPLicense. HRESULT exception code [{l}]");
		}
	}
}
