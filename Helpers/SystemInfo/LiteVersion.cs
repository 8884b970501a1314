using System;

namespace Helpers.SystemInfo
{
    public static class LiteVersion
    {
        /// <summary>
        /// Tells whether the process runs elevated (as an administrator or as root).
        /// </summary>
        public static bool IsAdmin() => Environment.IsPrivilegedProcess;
    }
}
