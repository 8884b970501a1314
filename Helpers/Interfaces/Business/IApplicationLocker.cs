namespace Helpers.Interfaces.Business
{
    /// <summary>
    /// Keeps a single running instance of the application.
    /// </summary>
    public interface IApplicationLocker
    {
        /// <summary>
        /// Takes the lock; false when another instance holds it.
        /// </summary>
        bool Lock();

        /// <summary>
        /// Releases the lock taken by Lock.
        /// </summary>
        void UnLock();
    }
}
