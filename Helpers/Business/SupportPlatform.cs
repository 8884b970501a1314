namespace Helpers.Business
{
    /// <summary>
    /// Операционные системы, на которых может работать обработчик.
    /// </summary>
    public enum SupportPlatform
    {
        /// <summary>
        /// Любая операционная система
        /// </summary>
        All = 0,

        /// <summary>
        /// Только Windows
        /// </summary>
        Windows = 1,

        /// <summary>
        /// Только Linux
        /// </summary>
        Linux = 2
    }
}
