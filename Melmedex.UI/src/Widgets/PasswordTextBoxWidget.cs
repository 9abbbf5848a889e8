/*
 * Text box widget for a password spec that switches on the box's password masking.
 */
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  class PasswordTextBoxWidget : TextBoxWidget
  {
    public PasswordTextBoxWidget(PasswordSpec spec, TextBox uiObject)
      : base(spec, uiObject)
    {
      uiObject.PasswordMask = true;
    }
  }
}
