/*
 * A plain event whose name, topic and source are fixed at construction and whose named data can be
 * added later, with every read and write of the data taken under a lock on the dictionary.
 */
using System.Collections.Generic;

namespace Melmedex.Core.Events
{
    /// <summary>An event with a name, topic, source and a bag of named data.</summary>
    public class StandardEvent : IEvent
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public StandardEvent(string name, string topic, string source)
        {
            Name = name;
            Topic = topic;
            Source = source;
        }

        public string Name { get; private set; }
        public string Topic { get; private set; }
        public string Source { get; private set; }

        public void AddData(string name, object value)
        {
            // Adding under an existing name replaces its value instead of throwing.
            lock (_data)
                _data[name] = value;
        }

        public virtual object GetData(string name)
        {
            // An absent name gives null, the same result as a name stored with a null value.
            object value;
            lock (_data)
                return _data.TryGetValue(name, out value) ? value : null;
        }

        public override string ToString()
        {
            return Topic + ":" + Name + " (" + Source + ")";
        }
    }
}
