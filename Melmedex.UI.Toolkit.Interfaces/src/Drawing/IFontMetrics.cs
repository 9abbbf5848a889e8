/*
 * Measures text for a given IFont. It gives the font's ascent, descent and line spacing, and
 * measures a string's size in three ways: with no constraint, wrapped to an integer width, or
 * fitted into a SizeF layout area.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
  public interface IFontMetrics : IDisposable
  {
    bool UseGdiOnSwf { get; set; }

    float GetAscent(IFont font);
    float GetDescent(IFont font);
    float GetLineSpacing(IFont font);

    Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(string text, IFont font);
    Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(string text, IFont font, int width);
    Melmedex.UI.Toolkit.Drawing.SizeF MeasureString(string text, IFont font, Melmedex.UI.Toolkit.Drawing.SizeF layoutArea);
  }
}
