using System.IO;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.FileManagement;
using Melmedex.Core.Locale;
using Melmedex.UI.Attributes;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;

namespace Melmedex.UI.Standard
{
    [GuiOperation("Run Script File...", AllowNestedOperations = true)]
    [MenuEntry("File, Scripting", Priority = 15)]
    [Visibility(AttributeOptions.InitialVisibilityOn |
                AttributeOptions.InitialEnablingOn)]
    public class RunScriptFileGui : GuiOperation
    {
        /// <summary>
        /// The journal pattern comes from the registered journal extension, so the filter follows
        /// that setting.
        /// </summary>
        private static readonly string c_journalFileFilter = "*" + FileTypesContainer.Journal_FileType_Extension;

        /// <summary>
        /// The open file filter
        /// </summary>
        public static readonly string c_FileFilter = Message.Format("Journal Files") + " (" + c_journalFileFilter + ")|" +
                                                        c_journalFileFilter +"|" +
                                                        Message.Format("Python Script Files") + 
                                                        " (*.py)|*.py|" +
                                                        Message.Format("All Files") + " (*)|*"
                                                        ;
        /// <summary>
        /// Initializes a new instance of the <see cref="RunScriptFileGui"/> class.
        /// </summary>
        public RunScriptFileGui()
            : base()
        {

        }

        /// <summary>
        /// Lets the user pick a script file and runs it.
        /// </summary>
        /// <param name="context">The GUI operation context.</param>
        public override void Invoke(GuiOperationContext context)
        {
            // Open File
            string filename;
            // Opens in the last folder a script was run from.
            DialogResult result = FileDialog.ShowOpenDialog(context.Workspace.FrameWindow.Window,
                                                            OptionsHelper.GetScriptFileUIFolder(), c_FileFilter,
                                                            0,
                                                            out filename);

            if (result == DialogResult.OK)
            {
                DoRunScript(context, filename);
            }
        }

        /// <summary>
        /// Also callable from other operations that already have a path, bypassing the dialog.
        /// </summary>
        internal static void DoRunScript(GuiOperationContext context, string filePath)
        {
            // save path of script file to set as initial location of the file dialog in future runs
            var dirname = Path.GetDirectoryName(filePath);
            // The folder is remembered before the run, so it is kept even when the script fails.
            OptionsHelper.SetScriptFileUIFolder(dirname);
            try
            {
                // set a flag to indicate to user interactor that a script is (about to be) executing so that dialogs are suppressed appropriately
                UIManager.Instance.ExecutingScript = true;
                RunScriptCommand.InvokeAndWait(context.CommandContext, filePath);
            }
            finally
            {
                // Always cleared, even when the script throws, so dialogs are not suppressed after
                // the script ends.
                UIManager.Instance.ExecutingScript = false;
            }
        }
    }
}
