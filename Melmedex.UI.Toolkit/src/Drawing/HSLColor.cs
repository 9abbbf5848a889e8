/*
 * Converts between 8-bit RGB colours and hue, saturation and luminance. FromRGBColor derives the
 * three components, the Luminance setter lets a caller move brightness, and ToRGBColor rebuilds an
 * RGB colour, clamping saturation and luminance to 0-1 and wrapping hue into 0-360.
 */
using System;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// A colour as hue (degrees, 0-360), saturation and luminance (0-1), used to derive lighter
    /// and darker shades of a colour. Luminance above 1 is clamped when converted back.
    /// </summary>
    public class HSLColor
    {
        private double _hue;
        private double _saturation;
        private double _luminance;

        public HSLColor(double hue, double saturation, double luminance)
        {
            _hue = hue;
            _saturation = saturation;
            _luminance = luminance;
        }

        public double Hue { get { return _hue; } }

        public double Saturation { get { return _saturation; } }

        public double Luminance { get { return _luminance; } set { _luminance = value; } }

        public static HSLColor FromRGBColor(Melmedex.Utilities.Color color)
        {
            // Channels are scaled to 0-1. The spread d between the largest and smallest channel
            // decides both the saturation and which hue sector applies.
            double r = color.Red / 255.0, g = color.Green / 255.0, b = color.Blue / 255.0;
            double max = System.Math.Max(r, System.Math.Max(g, b)), min = System.Math.Min(r, System.Math.Min(g, b));
            double l = (max + min) / 2, h = 0, s = 0;
            double d = max - min;
            // When d is zero the colour is grey, so hue and saturation stay 0. For pure blue
            // (0,0,255), max is b, so h = (0-0)/1 + 4 = 4, which times 60 gives 240.
            if (d > 0)
            {
                s = l > 0.5 ? d / (2 - max - min) : d / (max + min);
                if (max == r) h = (g - b) / d + (g < b ? 6 : 0);
                else if (max == g) h = (b - r) / d + 2;
                else h = (r - g) / d + 4;
                h *= 60;
            }
            return new HSLColor(h, s, l);
        }

        public Melmedex.Utilities.Color ToRGBColor()
        {
            // Hue is wrapped before dividing, so -30 becomes 330 and then 0.9167.
            double s = Clamp(_saturation), l = Clamp(_luminance), h = ((_hue % 360) + 360) % 360 / 360;
            if (s == 0)
            {
                byte v = ToByte(l);
                return new Melmedex.Utilities.Color(v, v, v);
            }
            // q and p are the upper and lower channel levels. Each channel samples HueToRGB a
            // third of the circle apart.
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;
            return new Melmedex.Utilities.Color(ToByte(HueToRGB(p, q, h + 1.0 / 3)), ToByte(HueToRGB(p, q, h)), ToByte(HueToRGB(p, q, h - 1.0 / 3)));
        }

        private static double HueToRGB(double p, double q, double t)
        {
            // A single shift brings t back into 0-1, which is enough for the ±1/3 offsets passed
            // by ToRGBColor.
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }

        private static double Clamp(double v)
        {
            return v < 0 ? 0 : v > 1 ? 1 : v;
        }

        private static byte ToByte(double v)
        {
            return (byte)System.Math.Round(Clamp(v) * 255);
        }
    }
}
