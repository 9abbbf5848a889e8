/*
 * A property-edit operation that hands the work to an IPropertyAction stored in the arguments
 * under PropertyActionKey. When none is present, or the action throws, the edit is cancelled.
 */
using Melmedex.Core.Messaging;
using Melmedex.UI.Attributes;
using Melmedex.UI.Interfaces;
using Melmedex.Utilities;
using System;

namespace Melmedex.UI.Standard.Actions
{

    [GuiOperation("OptionSpecAction")]
    [TypedAction(ArgsType = typeof(PropertyEditActionArgs))]
    public class OptionSpecAction : GuiOperation<PropertyEditActionArgs>
    {
        /// <summary>
        /// Looked up in the registry on every access, not cached.
        /// </summary>
        internal static GuiOperationMetaData ActionMetaData => UIManager.Instance.GuiOperationRegistry.GetMetaDataForType(typeof(OptionSpecAction));
        /// <summary>
        /// Key under which the caller stores the IPropertyAction to run.
        /// </summary>
        internal const string PropertyActionKey = "PropertyActionKey";

        public override void Invoke(GuiOperationContext context, PropertyEditActionArgs args)
        {
            try
            {
                // The pattern match covers both a missing entry and a value of another type;
                // either case takes the else branch.
                if (args[PropertyActionKey] is IPropertyAction action)
                {
                    action.Execute(context, args);
                }
                else
                {
                    // Cancelling tells the editor to keep the original value.
                    args.Cancelled = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the action is logged and cancels the edit instead of propagating.
                LogService.Error("OptionSpecAction failed: {0}", ex);
                args.Cancelled = true;
            }
        }
    }

}
