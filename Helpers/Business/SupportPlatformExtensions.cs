using System;

namespace Helpers.Business
{
    public static class SupportPlatformExtensions
    {
        /// <summary>
        /// Tells whether the current operating system is among the supported ones.
        /// </summary>
        public static bool IsOsSupport(this SupportPlatform platform) => platform switch
        {
            SupportPlatform.Windows => OperatingSystem.IsWindows(),
            SupportPlatform.Linux   => OperatingSystem.IsLinux(),
            _                       => true
        };
    }
}
