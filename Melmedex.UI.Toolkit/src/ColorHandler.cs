/*
 * Converts colors between integer RGB and HSV by scaling HSV to fractions and delegating the math
 * to the utilities library's Color and HSVColor types. HSV hue is in degrees (0-360), saturation
 * and value in percent (0-100).
 */
using System;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Converts colors between RGB and HSV representations.
	/// </summary>
	public class ColorHandler
	{
		public struct RGB
		{
			public int Red, Green, Blue, Alpha;
			public RGB(int R, int G, int B, int A)
			{
				Red = R;
				Green = G;
				Blue = B;
				Alpha = A;
			}
			/// <summary>
			/// Omitting alpha makes the color fully opaque (255).
			/// </summary>
			public RGB(int R, int G, int B)
			{
				Red = R;
				Green = G;
				Blue = B;
				Alpha = 255;
			}

			/// <summary>
			/// Alpha is not included in the text.
			/// </summary>
			public override string ToString ()
			{
				return String.Format("({0},{1},{2})",Red,Green,Blue);
			}
		}

		public struct HSV
		{
			public int Hue, Saturation, Value, Alpha;
			public HSV(int H, int S, int V, int A)
			{
				Hue = H;
				Saturation = S;
				Value = V;
				Alpha = A;
			}
			public HSV(int H, int S, int V)
			{
				Hue = H;
				Saturation = S;
				Value = V;
				Alpha = 255;
			}
			public override string ToString ()
			{
				return String.Format("({0}, {1}, {2})",Hue,Saturation,Value);
			}
		}
		public static Melmedex.Utilities.Color HSVtoMelvirenColor (int hue, int sat, int value)
		{
			Melmedex.Utilities.Color color = new Melmedex.Utilities.Color();
			// Scales to the 0-1 range, e.g. (180, 50, 100) becomes (0.5, 0.5, 1.0).
			color = new Melmedex.Utilities.HSVColor(hue/360f, sat/100f, value/100f).ToRGBA();
			return color;
		}

		public static RGB HSVtoRGB (int hue, int sat, int value)
		{
			Melmedex.Utilities.Color color = new Melmedex.Utilities.Color();
			color = HSVtoMelvirenColor(hue, sat, value);
			// Casts truncate each channel, and the result gets alpha 255.
			return new RGB((int)color.Red, (int)color.Green, (int)color.Blue);
		}
		
		public static HSV RGBtoHSV (int Red, int Green, int Blue)
		{
			Melmedex.Utilities.Color color = new Melmedex.Utilities.Color((byte)Red, (byte)Green, (byte)Blue);
			Melmedex.Utilities.HSVColor hsv = new Melmedex.Utilities.HSVColor();
			hsv = color.ToHSVA();
			// Scales back by truncating, so a hue fraction of 0.999 gives 359. Alpha defaults to
			// 255.
			return new HSV ((int)(hsv.Hue*360), (int)(hsv.Sat*100), (int)(hsv.Value*100) );
		}
	}
}
