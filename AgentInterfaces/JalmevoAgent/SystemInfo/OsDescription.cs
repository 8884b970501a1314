/*
 * Holds an operating system's name, fixed at construction.
 */
namespace JalmevoAgent.Interfaces.SystemInfo
{
    public class OsDescription
    {
        public OsDescription(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
