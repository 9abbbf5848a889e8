#region Using Directives

using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// This interface can be used to embed functionality in to the UI by sub-classing IGuiOperation.
    /// </summary>
    [Published(Level = SupportLevel.Extension)]
    internal interface IGuiOperationExt
    {
        /// <summary>
        /// Label to be used for Toolbar button or special widget.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Whether the gui operation is enabled or not.
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Invokes a gui operation with its specific args.
        /// </summary>
        /// <param name="context">Provides access to command execution and some private fields.</param>
        /// <param name="args">Gui Operation specific arguments.</param>
        void Execute(GuiOperationContext context, GuiOperationArgs args);
    }
}
