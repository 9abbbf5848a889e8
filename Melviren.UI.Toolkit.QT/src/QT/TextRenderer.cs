/*
 * Measures and draws text through the graphics object it is given. Drawing with a mnemonic casts
 * the graphics to this toolkit's Qt Graphics type, because only that type offers
 * DrawTextWithMnemonic.
 */
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
namespace Melmedex.UI.Toolkit.QT
{
	public class TextRenderer : ITextRenderer
	{
		#region ITextRenderer Members

		public SizeF MeasureText(IGraphics graphics, IFont font, string text)
		{
			return graphics.MeasureString(text, font);
		}

		public void DrawText(IGraphics graphics, IPen pen, IFont font, RectangleF rect, IStringFormat format, string text, bool showMnemonic)
		{
			if(showMnemonic == false)
				graphics.DrawText(pen, font, rect, format, text);
			else
			{
				Drawing.Graphics qtGraphics = graphics as Drawing.Graphics;
				qtGraphics.DrawTextWithMnemonic(pen, font, rect, format, text);
			}
		}

		#endregion
	}

}
