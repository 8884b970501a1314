/*
 * Keeps one agent per lock file by holding the file open with no sharing until UnLock or Dispose.
 */
using System;
using System.IO;
using Helpers.Interfaces.Business;

namespace JalmevoAgent.Services
{
    /// <summary>
    /// One agent per user: an exclusively opened lock file.
    /// </summary>
    public class ApplicationLocker : IApplicationLocker, IDisposable
    {
        private readonly string _lockFile;
        private FileStream _lock;

        public ApplicationLocker(string lockFile)
        {
            _lockFile = lockFile;
        }

        public bool Lock()
        {
            // Calling Lock again while the file is held succeeds without reopening it.
            if (_lock != null) return true;
            try
            {
                // If another process holds the file, the open fails with an IOException. Other
                // errors, such as denied access, are not caught here.
                _lock = new FileStream(_lockFile, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public void UnLock()
        {
            // The file stays on disk; only the handle is released.
            _lock?.Dispose();
            _lock = null;
        }

        public void Dispose() => UnLock();
    }
}
