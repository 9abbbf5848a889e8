/*
 * A property-edit action that opens a file dialog at the property's current value, filtered by the
 * spec's extension filter when one is given, and stores the chosen path as the new value.
 */
using Melmedex.UI.Attributes;
using Melmedex.Core.Locale;


namespace Melmedex.UI.Standard.Actions
{
    [GuiOperation("Browse File", ImageName = "openProject")]
    [TypedAction(ArgsType = typeof(PropertyEditActionArgs))]
    public class PathBrowse : GuiOperation<PropertyEditActionArgs>
    {
        public override void Invoke(GuiOperationContext context, PropertyEditActionArgs args)
        {
            // The filter uses the standard dialog format of a description and a pattern joined by
            // a pipe.
            string filter = "All files (*.*)|*.*";
            // Only a FilePathSpec with a non-empty ExtensionFilter replaces the default; any other
            // spec keeps "All files".
            if (args.Spec is Core.DataSpecs.FilePathSpec &&
                !string.IsNullOrEmpty(((Core.DataSpecs.FilePathSpec)args.Spec).ExtensionFilter))
            {
                filter = ((Core.DataSpecs.FilePathSpec)args.Spec).ExtensionFilter;
            }

            var dialogData = UIUtilities.ShowOpenFileDialog("File Open", true, string.Empty, (string)args.OriginalValue, filter);
            
            // On cancel NewValue stays unset.
            if (dialogData.UserCancelled == true)
            {
                args.Cancelled = true;
                return;
            }

            args.NewValue = dialogData.SelectedPath;
        }
    }

}
