using Melmedex.Core.Commands;
using Melmedex.Core.Scripting.Commands;
using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;

using MelvirenAttributeOptions = Melmedex.UI.Attributes.AttributeOptions;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Operation opens the command window.
    /// </summary>
    /// <example><para>It is used in the framework as:</para>
    /// <code>
    /// [GuiOperation("Open Command Window")]
    /// [MenuEntry("File, Scripting", Priority = 15.1f)]
    /// [Visibility(AttributeOptions.InitialVisibilityOn | AttributeOptions.InitialEnablingOn)]
    /// public class OpenCommandWindow : GuiOperation
    /// {
    /// }
    /// </code>
    /// </example>
    [GuiOperation("Open Command Window")]
    [MenuEntry("File, Scripting", Priority = 15.1f)]
    [Visibility(MelvirenAttributeOptions.InitialVisibilityOn | MelvirenAttributeOptions.InitialEnablingOn)]
    public class OpenCommandWindow : GuiOperation
    {
        /// <summary>
        /// Static, so a single command window is shared by all invocations.
        /// </summary>
        private static ShellDialog _commandWindow = null;

        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // A second invoke shows the existing window again instead of opening another.
            if (_commandWindow == null)
            {
                _commandWindow = new ShellDialog();
                _commandWindow.BeforeClose += new Melmedex.UI.Toolkit.WindowCloseEventDelegate(OnWindowCloseEvent);               
            }
            _commandWindow.Show();
        }

        private void OnWindowCloseEvent(object sender, Melmedex.UI.Toolkit.WindowCloseEventArgs args)
        {
            // Clearing the field lets the next invoke create a fresh window after this one closes.
            _commandWindow = null;
        }
    }
}
