using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Event arguments for the ColorChanged event.
	/// </summary>
	public class ColorChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Both colour forms are stored as given; nothing checks that they describe the same
		/// colour.
		/// </summary>
		ColorHandler.RGB rgb;
		ColorHandler.HSV hsv;
		
		public ColorChangedEventArgs(ColorHandler.RGB RGB, ColorHandler.HSV HSV)
		{
			rgb = RGB;
			hsv = HSV;
		}
		/// <summary>
		/// Red/Green/Blue struct containing .Red, .Green, .Blue, and .Alpha as ints from 0-255
		/// </summary>
		public ColorHandler.RGB RGB
		{
			get { return rgb;}
		}
		
		/// <summary>
		/// Hue/Saturation/Value struct containing .Hue, .Saturation, .Value, and .Alpha as ints
		/// </summary>
		public ColorHandler.HSV HSV
		{
			get { return hsv;}
		}
	}
}
