namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Raised when the edit text of a combo box is finished; tells whether the box still has focus.
    /// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class ComboBoxEditTextFinalizedEventArgs : EventArgs
    {
        private bool _focused;

        public ComboBoxEditTextFinalizedEventArgs(bool focused)
        {
            _focused = focused;
        }

        [Melmedex.Utilities.Sdk.Published]
        public bool Focused
        {
            get { return _focused; }
        }
    }
}
