/*
 * Pairs a container type with an entity type. Equality, hashing and ordering all go through the
 * combined text from ToString, e.g. ("Project", "Parameter") gives "Project/Parameter".
 */
using System;

namespace Melmedex.Core.DataModel
{
    /// <summary>An entity type qualified by the type of container that holds it, e.g. "Project/Parameter".</summary>
    public class GlobalEntityType : IComparable<GlobalEntityType>, IComparable
    {
        public GlobalEntityType(string containerType, string entityType)
        {
            // A null container type becomes empty, so (null, "Parameter") and ("", "Parameter")
            // both print as "Parameter" and are equal.
            ContainerType = containerType ?? string.Empty;
            EntityType = entityType;
        }

        public GlobalEntityType(DataReference entity) : this(entity.Container.Type, entity.Type) { }

        public string ContainerType { get; }
        public string EntityType { get; }

        /// <summary>
        /// Ordinal comparison of the full texts; a null other sorts first, so this instance
        /// compares greater.
        /// </summary>
        public int CompareTo(GlobalEntityType other) => other == null ? 1 : string.CompareOrdinal(ToString(), other.ToString());
        public int CompareTo(object obj) => CompareTo(obj as GlobalEntityType);

        /// <summary>
        /// Equal exactly when the ToString texts match, which keeps GetHashCode, built from the
        /// same text, consistent with equality.
        /// </summary>
        public override bool Equals(object obj) => obj is GlobalEntityType && ((GlobalEntityType)obj).ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();
        public override string ToString() => string.IsNullOrEmpty(ContainerType) ? EntityType : ContainerType + "/" + EntityType;

        /// <summary>
        /// Null-safe: two nulls are equal, and a null is never equal to an instance.
        /// </summary>
        public static bool operator ==(GlobalEntityType a, GlobalEntityType b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(GlobalEntityType a, GlobalEntityType b) => !(a == b);
    }
}
