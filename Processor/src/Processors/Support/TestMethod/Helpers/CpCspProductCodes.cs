/*
 * Maps a "major.minor" version string of the Crypto Pro provider to the product code passed to
 * GetExpireDate; any version not in the table, such as "4.1", returns null.
 */
using System.Collections.Generic;

namespace Processor.Processors.Support.TestMethod.Helpers
{
	/// <summary>
	/// Коды записей в реестре о коде продукта Крипто Про
	/// </summary>
	public static class CpCspProductCodes
	{
		private static readonly Dictionary<string, string> ProductCodes = new() {
			{ "5.0", "{50F91F80-D397-437C-B0C8-62128DE3B55E}" },
			{ "4.0", "{407E5BA7-6406-40BF-A4DC-3654B8F584C1}" },
			{ "3.9", "{39D25A86-A5E6-42FC-9C8F-EFA4C138B08C}" }
		};

        public static string GetProductCodeByVersion(string version)
        {
			ProductCodes.TryGetValue(version, out var productCode);
            return productCode;
        }
    }
}
