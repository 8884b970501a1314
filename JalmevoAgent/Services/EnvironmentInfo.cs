/*
 * Describes the operating system once, at construction, from the runtime's OS description.
 */
using System.Runtime.InteropServices;
using JalmevoAgent.Interfaces.SystemInfo;

namespace JalmevoAgent.Services
{
    public class EnvironmentInfo : IEnvironmentInfo
    {
        public OsDescription SystemInfo { get; } = new OsDescription(RuntimeInformation.OSDescription);
    }
}
