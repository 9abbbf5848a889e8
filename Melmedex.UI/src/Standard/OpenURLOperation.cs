using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

using Melmedex.Math;

using Melmedex.UI.Attributes;
using Melmedex.UI.Dialogs;

namespace Melmedex.UI.Standard
{
    /// <summary>
    /// Open URL Command Operation Arguments
    /// </summary>
    public class OpenURLArgs : GuiOperationArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Melmedex.UI.Standard.OpenURLArgs"/> class.
        /// </summary>
        public OpenURLArgs() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Melmedex.UI.Standard.OpenURLArgs"/> class.
        /// </summary>
        /// <param name="link">Link.</param>
        /// 
        public OpenURLArgs(string link)
        {
            Link = link;
        }

        /// <summary>
        /// Gets or sets Link
        /// </summary>
        public string Link
        {
            get
            {
                // Stored in the argument dictionary. A missing or non-string value reads as null.
                return this["Link"] as string;
            }
            set
            {
                this["Link"] = value;
            }
        }
    }

    /// <summary>
    /// Opens a URL.
    /// </summary>
    [GuiOperation("Open URL", IsNestableOperation = true)]
    [TypedAction(DisplayText = "Open URL", ArgsType = typeof(OpenURLArgs))]
    public class OpenURL : GuiOperation<OpenURLArgs>
    {
        /// <summary>
        /// Operation instance.
        /// </summary>
        public static OpenURL Instance = new OpenURL();

        /// <summary>
        /// Gets the label of the undo action.
        /// </summary>
        /// <value>Returns label of the undo action.</value>
        public override string Label
        {
            get
            {
                return "Open URL";
            }

            // Assignments are ignored, so the label is always "Open URL".
            set { }
        }

        /// <summary>
        /// Invokes the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <param name="args">Args.</param>
        public override void Invoke(GuiOperationContext context, OpenURLArgs args)
        {
            // A null or empty link does nothing.
            if (args == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(args.Link))
            {
                UIManager.Instance.OpenURL(args.Link);
            }
        }
    }
}
