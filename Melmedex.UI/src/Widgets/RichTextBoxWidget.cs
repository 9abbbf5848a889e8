/*
 * Rich text box widget that shows the spec's label as its initial text and follows the spec's
 * read-only flag.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  class RichTextBoxWidget : TextWidget<RichTextBox>
  {
    public RichTextBoxWidget(StringSpec spec, RichTextBox uiObject)
      : base(spec, uiObject)
    {
      uiObject.Text = spec.Label;
      uiObject.IsReadOnly = spec.IsReadOnly;
    }
  }
}
