using System;

using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// The hue/saturation wheel of the ColorSelector: hue is the angle around the center, saturation
	/// the distance from it. It draws itself with a marker at the current color and raises
	/// ColorChanged when a point on it is picked.
	/// </summary>
	public class ColorWheel
	{
		public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);

		public event ColorChangedEventHandler ColorChanged;

		const int SECTORS = 60;
		const int RINGS = 5;

		int radius;
		Point center;
		ColorHandler.HSV hsv;
		bool tracking;

		/// <summary>
		/// Alpha given to the colors picked on the wheel (0 to 255).
		/// </summary>
		public int alpha = 255;

		public ColorWheel(int radius, Point center)
		{
			this.radius = radius;
			this.center = center;
			hsv = new ColorHandler.HSV(0, 0, 100);
		}

		/// <summary>
		/// The current color, with the wheel's alpha.
		/// </summary>
		public Melmedex.Utilities.Color Color
		{
			get
			{
				ColorHandler.RGB rgb = ColorHandler.HSVtoRGB(hsv.Hue, hsv.Saturation, hsv.Value);
				return new Melmedex.Utilities.Color((byte)rgb.Red, (byte)rgb.Green, (byte)rgb.Blue, (byte)alpha);
			}
		}

		/// <summary>
		/// Ends a pick that began inside the wheel.
		/// </summary>
		public void SetMouseUp()
		{
			tracking = false;
		}

		public void PointsFromHSV(Graphics g, ColorHandler.HSV HSV)
		{
			hsv = HSV;
			UpdateDispaly(g);
		}

		public void PointsFromRGB(Graphics g, ColorHandler.RGB RGB)
		{
			hsv = ColorHandler.RGBtoHSV(RGB.Red, RGB.Green, RGB.Blue);
			UpdateDispaly(g);
		}

		/// <summary>
		/// Picks the hue and saturation at pt, keeping the value. A pick starts inside the wheel; while
		/// it lasts, points outside are taken at the rim.
		/// </summary>
		public void ColorFromPoint(Graphics g, Point pt)
		{
			float dx = pt.X - center.X;
			float dy = center.Y - pt.Y;
			double distance = System.Math.Sqrt(dx * dx + dy * dy);
			if (!tracking && distance > radius)
			{
				UpdateDispaly(g);
				return;
			}
			tracking = true;
			double degrees = System.Math.Atan2(dy, dx) * 180.0 / System.Math.PI;
			if (degrees < 0)
			{
				degrees += 360.0;
			}
			int saturation = (int)(System.Math.Min(distance, radius) * 100.0 / radius);
			hsv = new ColorHandler.HSV((int)degrees % 360, saturation, hsv.Value, alpha);
			UpdateDispaly(g);
			if (ColorChanged != null)
			{
				ColorHandler.RGB rgb = ColorHandler.HSVtoRGB(hsv.Hue, hsv.Saturation, hsv.Value);
				rgb.Alpha = alpha;
				ColorChanged(this, new ColorChangedEventArgs(rgb, hsv));
			}
		}

		/// <summary>
		/// Draws the wheel at the current value and the marker at the current hue and saturation.
		/// </summary>
		public void UpdateDispaly(Graphics g)
		{
			for (int ring = RINGS; ring > 0; ring--)
			{
				float outer = radius * ring / (float)RINGS;
				float inner = radius * (ring - 1) / (float)RINGS;
				int saturation = ring * 100 / RINGS;
				for (int sector = 0; sector < SECTORS; sector++)
				{
					double a0 = sector * 2.0 * System.Math.PI / SECTORS;
					double a1 = (sector + 1) * 2.0 * System.Math.PI / SECTORS;
					PointF[] quad = new PointF[] { PointAt(a0, outer), PointAt(a1, outer), PointAt(a1, inner), PointAt(a0, inner) };
					SolidBrush brush = new SolidBrush(ColorHandler.HSVtoMelvirenColor(sector * 360 / SECTORS, saturation, hsv.Value));
					g.FillPolygon(brush, quad);
					brush.Dispose();
				}
			}
			Pen border = new Pen(Melmedex.Utilities.Palette.Gray);
			g.DrawEllipse(border, center.X - radius, center.Y - radius, 2 * radius, 2 * radius);
			border.Dispose();

			PointF marker = PointAt(hsv.Hue * System.Math.PI / 180.0, radius * hsv.Saturation / 100.0f);
			Pen pen = new Pen(hsv.Value > 50 ? Melmedex.Utilities.Palette.Black : Melmedex.Utilities.Palette.White);
			g.DrawEllipse(pen, marker.X - 3, marker.Y - 3, 6, 6);
			pen.Dispose();
		}

		PointF PointAt(double angle, float distance)
		{
			return new PointF(center.X + (float)(System.Math.Cos(angle) * distance), center.Y - (float)(System.Math.Sin(angle) * distance));
		}
	}
}
