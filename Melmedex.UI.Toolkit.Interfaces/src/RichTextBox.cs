/*
 * Rich text control with text, a selection range, per-selection font, color and alignment,
 * per-axis scroll positions with their limits, zoom, and two begin/end batching pairs. Its
 * callback extends IControlCallback with text-change notifications and with scroll and
 * value-change notifications for each axis.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IRichTextBox : IControl
  {
    string Text { get; set; }
    BorderStyle BorderStyle { get; set; }
    bool ReadOnly { get; set; }
    bool WordWrap { get; set; }
    int SelectionStart { get; set; }
    int SelectionLength { get; set; }
    Drawing.IFont SelectionFont { get; set; }
    Utilities.Color SelectionColor { get; set; }
    HorizontalAlignment SelectionAlignment { get; set; }
    int TextLength { get; }
    int VScrollBarValue { get; set; }
    int HScrollBarValue { get; set; }
    int VScrollBarMaximumValue { get; }
    int HScrollBarMaximumValue { get; }
    int VScrollBarMinimumValue { get; }
    int HScrollBarMinimumValue { get; }
    float ZoomFactor { get; set; }
    RichTextBoxScrollBars ScrollBarPolicy { get; set; }
    bool IsTabAnInputKey { get; set; }

    /// <summary>
    /// SuspendLayout/ResumeLayout and BeginUpdate/EndUpdate are separate pairs meant to bracket
    /// batches of changes; each begin should be matched by its end.
    /// </summary>
    void SuspendLayout();
    void ResumeLayout();
    void BeginUpdate();
    void EndUpdate();
    void AppendText(string text);
    void InsertText(string text);

    void SetCallbackObject(IRichTextBoxCallback obj);
  }

  public interface IRichTextBoxCallback : IControlCallback
  {
    void OnTextChanged(EventArgs args);
    /// <summary>
    /// Scroll and value-changed notifications use different argument types and exist per axis, so a
    /// handler can tell a scroll gesture from a value change on either bar.
    /// </summary>
    void OnVScrollBarScroll(RichTextBoxScrollBarScrollEventArgs e);
    void OnHScrollBarScroll(RichTextBoxScrollBarScrollEventArgs e);
    void OnVScrollBarValueChanged(ScrollBarValueChangedEventArgs args);
    void OnHScrollBarValueChanged(ScrollBarValueChangedEventArgs args);
  }
}
