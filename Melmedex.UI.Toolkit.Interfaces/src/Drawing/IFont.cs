/*
 * Describes a toolkit font by family name, point size, style flags and pixel height; it is
 * disposable and carries a Tag slot for caller data.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
  public interface IFont : IDisposable
  {
    object Tag { get; set; }

    string FamilyName { get; }
    float PointSize { get;  }
    bool Bold { get; }
    bool Italic { get; }
    bool Underline { get; }
    bool Strikeout { get; }
    int Height { get; }
  }
}
