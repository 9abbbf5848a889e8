using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Expressions;
using Melmedex.Core;
using Melmedex.Core.Commands;

namespace Melmedex.UI.Views.Property
{
	/// <summary>
	/// Extension methods for the <see cref="IDataReferenceTableModel"/> interface that are not part of the public api.
	/// </summary>
	internal static class InterfaceDataReferenceTableModelExtension
	{
		internal static void NotifyExternalDataModification(this IDataReferenceTableModel model,
			DataReference entity, string fullPropertyName, object value, bool isReusingSandboxState)
		{
			// The setter delegate receives whether the user had already set the property, so the
			// sandbox keeps that flag.
			notifyExternalDataModification(model, entity, fullPropertyName, setByUser => model.Editor.SetPropertyValueInSandbox(entity, fullPropertyName, value, setByUser, isReusingSandboxState));
		}

		internal static void NotifyExternalDataModification(this IDataReferenceTableModel model,
            DataReference entity, string fullPropertyName, ExpressionCore value, bool isReusingSandboxState)
		{
			notifyExternalDataModification(model, entity, fullPropertyName, setByUser => model.Editor.SetPropertyExpressionInSandbox(entity, fullPropertyName, value, setByUser, isReusingSandboxState));
		}

        private static void notifyExternalDataModification(IDataReferenceTableModel model,
            DataReference entity, string fullPropertyName, System.Func<bool, bool> doSetProperty)
        {
            IReadDataModel dataModel = CurrentContext.AsQueryContext.Project;

			// A property missing from the project data is not written; the user-set flag is
			// cleared so later reads do not come from the sandbox.
			if (!dataModel.HasProperty(entity, fullPropertyName))
			{
				// In the event we set a property that was not in the sandbox, we need
				// clear the cached_user_set_value flag OR the next time we get this
				// data, it will come from the global sandbox rather than the global
				// project data. Slightly odd.
				model.Editor.SetPropertyAsNotChangedByUser(entity, fullPropertyName);
				return;
			}

			// Observers are notified only when the setter reports that something changed.
			if (doSetProperty(dataModel.HasPropertyBeenSetByUser(entity, fullPropertyName)))
			{
				model.NotifyObservers(ViewModelEvent.UPDATE);
			}
		}

		internal static void ClearCachedProperties(this IDataReferenceTableModel model)
		{
			// Observers are notified only when the editor reports that cached properties were
			// actually cleared.
			if (model.Editor.ClearCachedProperties(model.Entities))
			{
				model.NotifyObservers(ViewModelEvent.UPDATE);
			}
		}

		internal static void ClearCachedProperties(this IDataReferenceTableModel model, DataReference entity)
		{
			if (model.Editor.ClearCachedProperties(new DataReference[] {entity}))
			{
				model.NotifyObservers(ViewModelEvent.UPDATE);
			}
		}

        internal static bool ClearCachedPropertiesForContainer(this IDataReferenceTableModel model, DataContainerReference container)
        {
            // A null container clears nothing and reports false.
            if (container == null)
            {
                return false;
            }

            return model.Editor.ClearCachedPropertiesForContainer(model.Entities, container);
        }
    }
}
