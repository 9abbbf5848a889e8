/*
 * A property-edit action that opens a folder browser at the property's current value and writes
 * the chosen folder back as the new value.
 */
using Melmedex.UI.Attributes;
using Melmedex.Core.Locale;


namespace Melmedex.UI.Standard.Actions
{
    [GuiOperation("Browse Directory", ImageName = "openProject")]
    [TypedAction(ArgsType = typeof(PropertyEditActionArgs))]
    public class DirBrowse : GuiOperation<PropertyEditActionArgs>
    {
        public override void Invoke(GuiOperationContext context, PropertyEditActionArgs args)
        {
            // OriginalValue is cast to string, so it must be a string or null.
            var dialogData = UIUtilities.ShowFolderBrowserDialog((string)args.OriginalValue, true);

            if (dialogData.UserCancelled == true)
            {
                // On cancel NewValue is left unset and the edit is flagged cancelled.
                args.Cancelled = true;
                return;
            }
            args.NewValue = dialogData.SelectedPath;
        }
    }
}
