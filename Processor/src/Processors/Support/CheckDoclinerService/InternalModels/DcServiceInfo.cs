using System;
using System.ServiceProcess;

namespace Processor.Processors.Support.CheckDoclinerService.InternalModels
{
	// сервис установлен, выполняется/остановлен
	// пользователь [Имя сервиса под каким пользователем запущен] (Admin, SYSTEM)
	// Информацию о том запущен ли сервис под тем же пользователем что и Агент (возможно так как сервис уже работал при загрузке агента) получить сложно.

	internal class DcServiceInfo 
	{
		/// <summary>
		/// When the service does not exist, UserName and Status stay null and only IsExist is
		/// meaningful.
		/// </summary>
		private DcServiceInfo(bool isExist)
		{
			IsExist = isExist;
		}
		
		private DcServiceInfo(bool isExist, string userName, ServiceControllerStatus status): this(isExist)
		{
			UserName = userName;
			Status = status;
		}

		public bool IsExist { get; }
		public string? UserName { get; }
		
		public ServiceControllerStatus? Status { get; }

		/// <summary>
		/// Проверяет, является ли локальный пользователь системным
		/// </summary>
		/// <returns>Результат проверки</returns>
		public bool IsUserLocalSystem()
		{
			// Throws ArgumentException when the service does not exist, so callers must check
			// IsExist first.
			CheckServiceExist();
			return string.Equals(UserName, "LocalSystem", StringComparison.InvariantCultureIgnoreCase);
		}

		/// <summary>
		/// Проверяет работает ли сервис
		/// </summary>
		/// <returns>Результат. Да/Нет</returns>
		public bool IsWork()
		{
			CheckServiceExist();
			// StartPending also counts as working, while every other status, including Paused,
			// does not.
			return Status == ServiceControllerStatus.Running || Status == ServiceControllerStatus.StartPending;
		}
		
		/// <summary>
		/// Возвращает результат при отсутствии сервиса
		/// </summary>
		/// <returns>Результат проверки</returns>
		public static DcServiceInfo NotExist() => new(false);

		/// <summary>
		/// userName may be null or "". Neither value equals "LocalSystem".
		/// </summary>
		public static DcServiceInfo ExistWithUser(string? userName, ServiceControllerStatus status) => new(true, userName, status);

		private void CheckServiceExist()
		{
			if (!IsExist)
				throw new ArgumentException("Сервиса нет!");
		}
	}
}
