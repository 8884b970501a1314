using System;

namespace Transport.Interfaces.Details
{
    /// <summary>
    /// Turns the agent's requests and replies into JSON text and back.
    /// </summary>
    public interface IJalmevoAgentSerializer
    {
        string Serialize(object value);

        object Deserialize(string text, Type type);

        T Deserialize<T>(string text);
    }
}
