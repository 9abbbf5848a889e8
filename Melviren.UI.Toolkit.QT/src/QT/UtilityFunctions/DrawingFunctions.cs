/*
 * Adapts toolkit drawing data for the Qt layer: it wraps a native graphics pointer in paint event
 * arguments and copies a toolkit matrix's six elements, in order, into a Qt matrix.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using DrawPaintEventArgs = Melmedex.UI.Toolkit.Interfaces.PaintEventArgs;
using DrawMatrix = Melmedex.UI.Toolkit.QT.Drawing.Matrix;
using DrawGraphics = Melmedex.UI.Toolkit.QT.Drawing.Graphics;


namespace Melmedex.UI.Toolkit.QT.UtilityFunctions
{
	internal class DrawingFunctions
	{
		internal static DrawPaintEventArgs ConvertQTPaintEventArgs(IntPtr pGraphics, Rectangle bounds)
		{
			// A zero pointer gives null instead of a wrapper around no native graphics object.
			if(pGraphics == IntPtr.Zero) return null;

			return new DrawPaintEventArgs(new DrawGraphics(pGraphics), bounds);
		}

		internal static DrawMatrix ConvertMelvirenMatrix(Melmedex.UI.Toolkit.Drawing.Matrix matrix)
		{
			float[] m = matrix.Elements;
			return new DrawMatrix(m[0],m[1],m[2],m[3],m[4],m[5]);
		}
	}
}
