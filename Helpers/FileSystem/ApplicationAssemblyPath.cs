using System;

namespace Helpers.FileSystem
{
    public static class ApplicationAssemblyPath
    {
        /// <summary>
        /// The folder that holds the application's binaries.
        /// </summary>
        public static string AssemblyDirectory => AppContext.BaseDirectory;
    }
}
