/*
 * Holds the outcome of the Crypto Pro check: status, message and key-in-memory flag.
 */
namespace Processor.Processors.Support.TestMethod.Models
{
	public class CheckCpResult
	{
		public CheckCpStatus CheckCpCode { get; set; }

		public string? CheckCpMessage { get; set; }

		public bool? StoreKeyInMemory { get; set; }
	}
}
