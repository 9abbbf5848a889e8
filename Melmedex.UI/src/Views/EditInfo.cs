/*
 * Pairs a GUI operation's metadata with its arguments and decides whether the edit can run. A null
 * operation means there is no action, so Enabled reads false whatever flag was set. The activation
 * mode starts as ByButton until it is changed.
 */
namespace Melmedex.UI.Views
{
    internal class EditInfo
    {
        private GuiOperationMetaData _editGuiOp;
        private GuiOperationArgs _args;

        /// <summary>
        /// Supplies a new argument object from its parameterless constructor, so EditArgs starts
        /// non-null here.
        /// </summary>
        public EditInfo(GuiOperationMetaData guiOp)
            : this(guiOp, new GuiOperationArgs())
        {
            //empty
        }

        public EditInfo(GuiOperationMetaData guiOp, GuiOperationArgs args)
        {
            _editGuiOp = guiOp;
            EditArgs = args;
        }

        internal GuiOperationMetaData GuiOpType
        {
            get
            {
                return _editGuiOp;
            }
        }

        public GuiOperationArgs EditArgs
        {
            get
            {
                return _args;
            }
            set
            {
                _args = value;
            }
        }

        private bool _enabled = true;
        public bool HasAction
        {
            get { return GuiOpType != null; }
        }

        public bool Enabled
        {
            get
            {
                // Both conditions must hold, so setting Enabled to true on an EditInfo built with
                // a null operation still reads back false.
                return _enabled && HasAction;
            }
            set
            {
                _enabled = value;
            }
        }

        private PropertyEditActionRegistry.ActivationMode _startMode = PropertyEditActionRegistry.ActivationMode.ByButton;

        public PropertyEditActionRegistry.ActivationMode Activation
        {
            get
            {
                return _startMode;
            }

            set
            {
                _startMode = value;
            }
        }

    }
}
