/*
 * Read-only contract over a project's data. Callers find containers by name or type, list their
 * entities (all of them or by type), and read an entity's type spec, property values and whether
 * each value was set by the user. It also exposes the file manager, the expression scope and the
 * modified and unsaved-migration flags.
 */
using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.FileManagement;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Read access to a project's data: its containers, their entities and the entities' properties.</summary>
    public interface IReadDataModel
    {
        FileManager FileManager { get; }
        bool HasUnsavedMigrationChanges { get; }
        bool IsModified();
        IExpressionScopeProvider ExpressionScopeProvider { get; }

        DataContainerReference GetStaticContainer(string name);
        string GetContainerType(DataContainerReference container);
        IEnumerable<DataContainerReference> GetContainersByType(string containerType);
        IEnumerable<DataReference> GetAllDataReferences(DataContainerReference container);
        IEnumerable<DataReference> GetDataReferencesByType(DataContainerReference container, string entityType);
        bool Implements(DataReference entity, string typeName);
        /// <summary>
        /// Overload of the type check that takes a System.Type instead of a type name.
        /// </summary>
        bool Implements(DataReference entity, System.Type type);
        DataEntitySpec GetTypeSpec(DataReference entity);
        bool HasProperty(DataReference entity, string propertyName);
        bool HasPropertyBeenSetByUser(DataReference entity, string propertyName);
        object GetProperty(DataReference entity, string propertyName);
        /// <summary>
        /// Property values of the entity, keyed by property name.
        /// </summary>
        IDictionary<string, object> GetProperties(DataReference entity);
    }
}
