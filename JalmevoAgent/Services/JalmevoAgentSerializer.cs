using System;
using System.Text.Json;
using Transport.Interfaces.Details;

namespace JalmevoAgent.Services
{
    /// <summary>
    /// System.Text.Json with the DTOs' own attributes.
    /// </summary>
    public class JalmevoAgentSerializer : IJalmevoAgentSerializer
    {
        public string Serialize(object value) => JsonSerializer.Serialize(value, value?.GetType() ?? typeof(object));

        /// <summary>
        /// A string is the text itself, unparsed.
        /// </summary>
        public object Deserialize(string text, Type type) =>
            type == typeof(string) ? text : JsonSerializer.Deserialize(text, type);

        public T Deserialize<T>(string text) => (T)Deserialize(text, typeof(T));
    }
}
