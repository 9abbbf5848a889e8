using System.Collections.Generic;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Expressions;

namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// Gateway for property edits, which are cached in a sandbox until committed rather than
    /// written straight to the database.
    /// </summary>
    public interface IPropertyEditor
    {
        /// <summary>
        /// Remove any edits that are cached for the given entity, allowing the current active
        /// value in the ProjectDatabase to be displayed instead of any cached edits.
        /// </summary>
        bool ClearCachedProperties(IEnumerable<DataReference> Entities);

        /// <summary>
        /// Remove any edits that are cached for the given entity owned by the given container, allowing the current active
        /// value in the ProjectDatabase to be displayed instead of any cached edits.
        /// </summary>
        bool ClearCachedPropertiesForContainer(IEnumerable<DataReference> Entities, DataContainerReference container);

        /// <summary>
        /// The sandbox holding edits that are not yet committed.
        /// </summary>
        StateSandbox Sandbox
        {
            get;
        }

        /// <summary>
        /// isReusingSandboxState signals that existing sandbox state for the entity is being
        /// reused; setByUser marks the edit as coming from the user.
        /// </summary>
        bool SetPropertyExpressionInSandbox(DataReference entity, string fullPropertyName, ExpressionCore externalExpression, bool setByUser, bool isReusingSandboxState);

        bool SetPropertyValueInSandbox(DataReference entity, string fullPropertyName, object propertyValue, bool setByUser, bool isReusingSandboxState);

        /// <summary>
        /// May return null.
        /// </summary>
        object GetPropertyValueFromSandbox(DataReference entity, string propertyName);

        /// <summary>
        /// Do not record property edits for the given entity.
        /// </summary>
        void FlagIgnoredModifications(DataReference entity);

        /// <summary>
        /// Marks the property as not edited by the user, which is the inverse of passing setByUser
        /// as true.
        /// </summary>
        void SetPropertyAsNotChangedByUser(DataReference entity, string fullPropertyName);

    }
}
