/*
 * Combo box event receiver that adds selection changes, edit text changes and finalized edit text.
 * The last uses TextBoxTextFinalizedEventArgs.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IComboBoxCallback : IControlCallback
    {
        void OnCurrentSelectionChanged(ComboBoxSelectionChangedEventArgs args);
        void OnEditTextChanged(EventArgs args);
        void OnEditTextFinalized(TextBoxTextFinalizedEventArgs args);
    }
}
