namespace JalmevoAgent.Interfaces.SystemInfo
{
    public interface IAgentVersionInfo
    {
        /// <summary>
        /// The running agent's version.
        /// </summary>
        string CurrentVersion { get; }
    }
}
