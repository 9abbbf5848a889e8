/*
 * Measures and draws text against an IGraphics target. DrawText takes a pen, a font, a bounding
 * RectangleF and an IStringFormat, and its showMnemonic flag controls mnemonic display.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ITextRenderer
  {

    Melmedex.UI.Toolkit.Drawing.SizeF MeasureText(Drawing.IGraphics graphics,
                              Drawing.IFont font,
                              string text);

    void DrawText(Drawing.IGraphics graphics,
                  Drawing.IPen pen,
                  Drawing.IFont font,
                  Melmedex.UI.Toolkit.Drawing.RectangleF rect,
                  Drawing.IStringFormat format,
                  string text,
                  bool showMnemonic);
  }
}
