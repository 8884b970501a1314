namespace JalmevoAgent.Interfaces.SystemInfo
{
    public interface IEnvironmentInfo
    {
        /// <summary>
        /// The operating system the agent runs on.
        /// </summary>
        OsDescription SystemInfo { get; }
    }
}
