using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.DataModel
{
    /// <summary>The spec of an entity type that new entities are made from.</summary>
    public class DataEntitySpec : TypeSpec
    {
        public DataEntitySpec(string typeName) : base(typeName) { }
    }
}
