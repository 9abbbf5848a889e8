using Melmedex.Core.DataModel;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>A reference to an entity, optionally of one type.</summary>
    public class DataReferenceSpec : GenericDataSpec<DataReference>
    {
        /// <summary>The entity type the reference must point at; null for any.</summary>
        public string EntityType { get; set; }

        public override string TypeString => EntityType ?? base.TypeString;

        protected override void CheckValue(object value)
        {
            var entity = value as DataReference;
            if (entity != null && EntityType != null && entity.IsAlive && !entity.Container.Model.Implements(entity, EntityType))
                throw new Units.ValidationException(entity.BaseName + " is not a " + EntityType + ".");
        }
    }
}
