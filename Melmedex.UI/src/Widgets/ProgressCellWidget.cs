using System;
using Melmedex.Core.DataSpecs;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  /// <summary>
  /// Progress-bar cell whose bounds and value come from a numeric spec taken as Int32.
  /// </summary>
  internal class ProgressCellWidget<T>:Widget<GridViewProgressBarCell> where T:struct,IComparable
  {
    protected NumberSpec<T> _spec;
    public ProgressCellWidget(NumberSpec<T> spec, GridViewProgressBarCell uiObject)
      :base(spec,uiObject)
    {
      _spec = spec;
      // A bound is rounded to the nearest Int32; one outside the Int32 range aborts the rest of
      // this setup, leaving Tag, ReadOnly and the text unset.
      try
      {
        if (spec.Min != null)
          uiObject.Minimum = Convert.ToInt32(spec.Min);
        else
          uiObject.Minimum = 0;

        if (spec.Max != null)
          uiObject.Maximum = Convert.ToInt32(spec.Max);
        else
          uiObject.Maximum = 100;

        if (spec.Default != null)
          uiObject.Text = spec.Default.ToString();

        uiObject.ButtonEnabled = true;
        uiObject.ReadOnly = spec.IsReadOnly;

        uiObject.Tag = this;
      }
      catch(Exception)
      {

      }
    }

    internal override void SetValue(string displayText)
    {
      // Empty text resets the bar to the spec default when there is one; non-numeric text throws.
      if (String.IsNullOrEmpty(displayText))
      {
        if (_spec.Default != null && !String.IsNullOrEmpty(_spec.Default.ToString()))
          _uiObject.Value = Int32.Parse((_spec.Default.ToString()));
      }
      else
      {
        _uiObject.Value = Int32.Parse(displayText);
      }
    }
  }
}
