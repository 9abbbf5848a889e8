/*
 * Text input with alignment, frame and password masking. Its callback separates OnTextChanged from
 * OnTextFinalized.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ITextBox : IControl
  {
    string Text { get; set; }
    HorizontalAlignment Alignment { get; set; }
    bool ShowFrame { get; set; }
    bool PasswordMask { get; set; }

    void SelectAll();
    void SetCallbackObject(ITextBoxCallback obj);
  }

  public interface ITextBoxCallback : IControlCallback
  {
    void OnTextChanged(TextBoxTextChangedEventArgs args);
    void OnTextFinalized(TextBoxTextFinalizedEventArgs args);
  }
}
