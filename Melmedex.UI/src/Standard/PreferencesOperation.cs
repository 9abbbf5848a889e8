using Melmedex.Core.Locale;

using Melmedex.UI.Attributes;
using Melmedex.UI.Views;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// The operation denotes the contract to change preferences.
    /// </summary>
    /// <example><para>It is used in the framework as:</para>
    /// <code>
    /// [GuiOperation("Options...")]
    /// [MenuEntry("Tools", Priority = 100.1f)]
    /// [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    /// class PreferencesOperation : GuiOperation
    /// {
    /// }
    /// </code>
    /// </example>
    [GuiOperation("Options...")]
    [MenuEntry("Tools", Priority = 100.1f)]
    [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    public class PreferencesOperation : GuiOperation
    {
        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Shown modally, owned by the main frame window, so the call returns only when the
            // dialog closes.
            PreferencesDialog2 p = new PreferencesDialog2(context);
            p.ShowDialog(context.Workspace.FrameWindow.Window);
        }
    }
}
