using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>The spec of an entity type: its name and the specs of its properties.</summary>
    public class TypeSpec : StructSpec
    {
        private readonly string _typeName;

        public TypeSpec(string typeName)
        {
            _typeName = typeName;
        }

        public override string TypeString => _typeName;

        /// <summary>The members that apply to the entity: those it shows, in spec order.</summary>
        public IEnumerable<string> GetObjectApplicableMembers(object entity, IDictionary<string, object> properties, Commands.IQueryContext context) =>
            GetMemberNames().Where(n => GetMember(n).Exposure == ExposureType.Pristine);
    }
}
