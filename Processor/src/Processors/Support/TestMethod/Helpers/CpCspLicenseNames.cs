using System.Collections.Generic;

namespace Processor.Processors.Support.TestMethod.Helpers
{
	/// <summary>
	/// Возможные названия объекта для описания версии и срока действия лицензии Крипто Про
	/// </summary>
	public static class CpCspLicenseNames
	{
		// Запрашиваем лицензию в Крипто Про - возможны только 3 проверки. Традиционно, из-за опечаток
		// у разработчиков библиотеки в разных ветках разные варианты написания ProgId
		private static readonly string[] LicenseNames =
		{
			"CPCSPLicense.CPCSPLicense",
			"CPCSPLicense.CPCSPLicence",
			"CPCSPLicence.CPCSPLicence"
		};

		/// <summary>
		/// The order matters, because GetCpCspClsId uses the first name that resolves to a CLSID.
		/// </summary>
		public static IEnumerable<string> GetLicenseNames()
		{
			return LicenseNames;
		}
	}
	
}
