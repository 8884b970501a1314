/*
 * A configuration contract with a single read-only string, DcServiceName; implementers decide
 * where it comes from.
 */
namespace Processor.Interfaces
{
    public interface IConfig
    {
        string DcServiceName { get; }
    }
}
