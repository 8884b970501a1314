/*
 * Reports on the Windows DC service: whether it is installed and running, which account it runs
 * under, and whether the agent itself is elevated. CheckDcService reads the service status and its
 * account from the registry into a DcServiceInfo. Handler then sorts the account into a WorkType,
 * comparing it with the agent's user after stripping domain and mail parts.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Helpers.Business;
using Helpers.SystemInfo;
using Processor.Interfaces;
using Processor.Interfaces.Support;
using Processor.Interfaces.DTO.Support.CheckDoclinerService;
using Processor.Interfaces.Enums;
using Processor.Processors.Support.CheckDoclinerService.InternalModels;

namespace Processor.Processors.Support.CheckDoclinerService
{

	public class WindowsHandler : BaseHandler
    {
        private readonly IDoclinerStatus _doclinerStatus;
        private readonly ILogger<WindowsHandler> _logger;
        private readonly IConfig _config;
        
        public WindowsHandler(ILogger<WindowsHandler> logger, IDoclinerStatus doclinerStatus, IConfig config)
        {
            _logger = logger;
            _doclinerStatus = doclinerStatus;
            _config = config;
        }

        /// <summary>
        /// Поддерживаемые платформы
        /// </summary>
        public override SupportPlatform SupportPlatform => SupportPlatform.Windows;

        /// <summary>
        /// Обработчик запроса
        /// </summary>
        /// <returns>Результат</returns>
        public override Task<OutputDto> Handler(InputDto input)
        {
            // CheckDcService turns every lookup failure into NotExist, so this call does not
            // throw.
            var serviceInfo = CheckDcService();

            var result = new OutputDto
            {
                IsElevated = LiteVersion.IsAdmin(),
                ServiceInstalled = serviceInfo.IsExist
            };

            // The early return is required because IsWork and IsUserLocalSystem throw
            // ArgumentException when IsExist is false; IsWorked and WorkedBy stay unset here.
            if (!serviceInfo.IsExist)
                return Task.FromResult(result);

            // True for Running or StartPending only; any other status, such as Stopped or Paused,
            // gives false.
            result.IsWorked = serviceInfo.IsWork();

            // The registry account name is compared with "LocalSystem", ignoring case.
            if (serviceInfo.IsUserLocalSystem())
            {
	            result.WorkedBy = WorkType.ServiceCurrentUser;
	            // SetSystemStatus runs only when the service runs as LocalSystem and the agent
	            // process is also elevated.
	            if (result.IsElevated)
	            {
		            _doclinerStatus.SetSystemStatus();
	            }
            }
            else
            {
                result.OtherUserLogin = serviceInfo.UserName;
                result.WorkedBy = IsUserEqualCurrent(serviceInfo.UserName)
                    ? WorkType.LocalCurrentUser
                    : WorkType.ServiceOtherUser;
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// Проверяет есть ли сервис Doclinerа
        /// </summary>
        /// <returns></returns>
        private DcServiceInfo CheckDcService()
        {
	        try
	        {
		        _logger.LogTrace($"Проверяем на наличие сервис DC с именем [{_config.DcServiceName}]");
		        using var serviceController = new ServiceController(_config.DcServiceName);
		        // Reading Status throws InvalidOperationException when no service has this name,
		        // which the first catch below turns into NotExist.
		        var status = serviceController.Status;
		        _logger.LogTrace("Сервис есть. Проверяем имя пользователя от которого запущена служба!");

		        // The service's registry key holds its ObjectName, the account it runs under; a
		        // missing key or value yields "" through the null-conditional and ?? steps.
		        using var serviceKey = Registry.LocalMachine.OpenSubKey($@"SYSTEM\CurrentControlSet\Services\{serviceController.ServiceName}\");

		        var serviceStartedUserName = (string?) serviceKey?.GetValue("ObjectName") ?? "";
                _logger.LogTrace($"Пользователь из под которого запущена служба [{serviceStartedUserName}]");

                return DcServiceInfo.ExistWithUser(serviceStartedUserName, status);
	        }
	        catch (InvalidOperationException)
	        {
		        _logger.LogTrace("Сервис DC не найден!");
		        return DcServiceInfo.NotExist();
	        }
	        catch (Exception e)
	        {
		        // Any other failure, such as a registry access error, is also reported as a
		        // service that does not exist.
		        _logger.LogError(e, "Ошибка при получении информации о сервисе DC");
		        _logger.LogTrace("Ошибка при поиске сервиса DC! Будет вернут пустой результат!");
		        return DcServiceInfo.NotExist();
	        }
        }
        
        /// <summary>
        /// Проверяет, является ли указанный логин активным текущим окружением
        /// </summary>
        /// <param name="serviceStartedUserName">Имя пользователя из под которого запущена служба</param>
        /// <returns>Результат проверки</returns>
        private bool IsUserEqualCurrent(string serviceStartedUserName)
        {
            var currentUserName = Environment.UserName;
            // Empty names never count as a match, even when both are empty.
            if (string.IsNullOrEmpty(currentUserName))
                return false;

            if (string.IsNullOrEmpty(serviceStartedUserName))
                return false;
            
            var trimmedCurrentUserName = RemoveUserGroupAndMail(currentUserName);
            var trimmedServiceStartedUserName = RemoveUserGroupAndMail(serviceStartedUserName);
            
            return string.Equals(
                trimmedCurrentUserName,
                trimmedServiceStartedUserName,
                StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Возвращает имя пользователя без служебной информации
        /// </summary>
        /// <param name="userName">Имя пользователя</param>
        /// <returns>Имя пользователя без команды и почты</returns>
        private string RemoveUserGroupAndMail(string userName)
        {
            if (userName.Contains("\\"))
            {
                var n = userName.IndexOf('\\');
                userName = userName.Substring(n + 1, userName.Length - n - 1);
            }

            // Everything from the first '@' is dropped, so "u1@x" becomes "u1"; a backslash is
            // removed before this check.
            if (userName.Contains("@"))
            {
                var n = userName.IndexOf('@');
                userName = userName.Substring(0, n);
            }

            return userName;
        }
    }
}
