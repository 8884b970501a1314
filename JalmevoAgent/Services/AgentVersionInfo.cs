/*
 * Reports the agent assembly's version as text, or null when the assembly has none.
 */
using JalmevoAgent.Interfaces.SystemInfo;

namespace JalmevoAgent.Services
{
    public class AgentVersionInfo : IAgentVersionInfo
    {
        /// <summary>
        /// The agent assembly's version.
        /// </summary>
        public string CurrentVersion => typeof(AgentVersionInfo).Assembly.GetName().Version?.ToString();
    }
}
