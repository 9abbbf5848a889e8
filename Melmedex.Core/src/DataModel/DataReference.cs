using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.DataModel
{
    /// <summary>
    /// Points at one entity of the data model: its container, type and name. Two references to the
    /// same entity are equal; a reference stays valid after its entity is removed, but is then no
    /// longer alive.
    /// </summary>
    public class DataReference
    {
        public DataReference(DataContainerReference container, string type, string name)
        {
            Container = container;
            DataIdentifier = new TypeNamePair(type, name);
        }

        public DataContainerReference Container { get; }
        public TypeNamePair DataIdentifier { get; }
        public string Type => DataIdentifier.Type;
        public string BaseName => DataIdentifier.Name;
        /// <summary>The entity's name within its container (as BaseName: entity names are not nested).</summary>
        public string Name => DataIdentifier.Name;

        public bool IsAlive => Container.IsAlive && IsAliveAssumingContainerIsAlive;

        public bool IsAliveAssumingContainerIsAlive => Container.Model.HasEntity(this);

        public DataEntitySpec GetTypeSpec(IQueryContext context) => Container.Model.GetTypeSpec(this);

        public override bool Equals(object obj)
        {
            var other = obj as DataReference;
            return other != null && Equals(other.Container, Container) && other.DataIdentifier.Equals(DataIdentifier);
        }

        public override int GetHashCode() => Container.GetHashCode() ^ DataIdentifier.GetHashCode();

        public static bool operator ==(DataReference a, DataReference b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(DataReference a, DataReference b) => !(a == b);

        public override string ToString() => Container + "/" + DataIdentifier;
    }
}
