using System.Collections.Generic;

namespace Melmedex.Core.DataModel
{
    /// <summary>An entity not yet in the data model: its spec, name and property values.</summary>
    public class DataObject
    {
        private DataReference _reference;

        public DataObject(DataEntitySpec typeSpec, string name, IDictionary<string, object> state = null)
        {
            TypeSpec = typeSpec;
            Name = name;
            State = state ?? new Dictionary<string, object>();
        }

        public DataEntitySpec TypeSpec { get; }
        public string Name { get; }
        public IDictionary<string, object> State { get; }

        /// <summary>The entity made from this object once it has been added to a container; null before.</summary>
        public DataReference GetDataReference() => _reference;

        internal void SetDataReference(DataReference reference) => _reference = reference;
    }
}
