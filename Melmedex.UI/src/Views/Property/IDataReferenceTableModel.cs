using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.UI.Toolkit;
using Melmedex.Core.Expressions;

namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// Table model that edits properties of several entities through the shared Editor and forwards
    /// model events to views.
    /// </summary>
    internal interface IDataReferenceTableModel : IModelEventForwarder
    {
        /// <summary>
        /// The collection of DataReference entities for whom we wish to enable
        /// property table editing.
        /// </summary>
        System.Collections.Generic.IEnumerable<DataReference> Entities { get; }

        /// <summary>
        /// Verify that the given entity has a property editing model, even if it
        /// has no properties to edit.
        /// </summary>
        bool HasProperties(DataReference entity);

        /// <summary>
        /// Removes the property editing model for the given entity if it already
        /// has one.
        /// </summary>
        bool RemoveProperties(DataReference entity);

        /// <summary>
        /// Allows access to the gateway object the table model is relying on for
        /// access to the database.
        /// </summary>
        IPropertyEditor Editor { get; }

        /// <summary>
        /// Whether edits already held in the sandbox for this entity are kept rather than reloaded.
        /// </summary>
        bool ReuseSandboxState(DataReference entity);
    }
}
