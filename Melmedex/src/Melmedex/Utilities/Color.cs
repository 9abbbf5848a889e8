/*
 * Holds a colour as four bytes in red, green, blue, alpha order, with float accessors that clamp
 * to [0,1] and scale to 0–255 through ColorHelper. Packed integers put red in the top byte and
 * alpha in the lowest, while FromARGB reads alpha from the top byte instead. Brightness changes go
 * through HSVColor: ToHSVA converts the colour, Value is adjusted, and ToRGBA converts it back.
 * Transparency changes adjust the alpha of a copy directly. Equality and hashing both use all four
 * bytes.
 */
using System;


namespace Melmedex.Utilities
{
    /// <summary>
    /// Limitation: The Framework does not support 16-bit colors.
    /// Any such value will be converted to its 8-bit equivalent if assigned to the R, G, B or A properties. 
    /// </summary>
    public class Color
    {
        private byte _r;
        private byte _g;
        private byte _b;
        /// <summary>
        /// Alpha defaults to fully opaque, so new Color() is opaque black.
        /// </summary>
        private byte _a = byte.MaxValue;

        public Color()
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            this._r = r;
            this._g = g;
            this._b = b;
            this._a = a;
        }

        public Color(byte r, byte g, byte b)
        {
            this._r = r;
            this._g = g;
            this._b = b;
            this._a = byte.MaxValue;
        }

        /// <summary>
        /// Each float is clamped to [0,1] and scaled with truncation: 0.5 gives 127, -0.2 gives 0
        /// and 1.3 gives 255.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            this._r = ColorHelper.FloatToByte(r);
            this._g = ColorHelper.FloatToByte(g);
            this._b = ColorHelper.FloatToByte(b);
            this._a = ColorHelper.FloatToByte(a);
        }

        public Color(float r, float g, float b)
        {
            this._r = ColorHelper.FloatToByte(r);
            this._g = ColorHelper.FloatToByte(g);
            this._b = ColorHelper.FloatToByte(b);
            this._a = Byte.MaxValue;
        }

        /// <summary>
        /// Reads the RGBA packing; the mask after each shift drops the sign bits of a negative int,
        /// so 0xFF8000FF read as an int still gives 255, 128, 0, 255.
        /// </summary>
        public Color(int p_col)
        {
            this._r = (byte)(p_col >> 24 & byte.MaxValue);
            this._g = (byte)(p_col >> 16 & byte.MaxValue);
            this._b = (byte)(p_col >> 8 & byte.MaxValue);
            this._a = (byte)(p_col & byte.MaxValue);
        }

        public Color(uint p_col)
        {
            this._r = (byte)((p_col >> 24) & byte.MaxValue);
            this._g = (byte)((p_col >> 16) & byte.MaxValue);
            this._b = (byte)((p_col >> 8) & byte.MaxValue);
            this._a = (byte)(p_col & byte.MaxValue);
        }

        /// <summary>
        /// Red value.
        /// </summary>
        public byte Red
        {
            get { return _r; }
            set { _r = value; }
        }


        /// <summary>
        /// Green value.
        /// </summary>
        public byte Green
        {
            get { return _g; }
            set { _g = value; }
        }


        /// <summary>
        /// Blue value.
        /// </summary>
        public byte Blue
        {
            get { return _b; }
            set { _b = value; }
        }


        /// <summary>
        /// Alpha value.
        /// </summary>
        public byte Alpha
        {
            get { return _a; }
            set { _a = value; }
        }

        /// <summary>
        /// Red value represented as floating point number.
        /// </summary>
        public float RedF
        {
            // The byte round trip loses precision: setting 0.5 stores 127, which reads back as
            // about 0.498.
            get { return ColorHelper.ByteToFloat(_r); }
            set { _r = ColorHelper.FloatToByte(value); }
        }


        /// <summary>
        /// Green value represented as floating point number.
        /// </summary>
        public float GreenF
        {
            get { return ColorHelper.ByteToFloat(_g); }
            set { _g = ColorHelper.FloatToByte(value); }
        }


        /// <summary>
        /// Blue value represented as floating point number.
        /// </summary>
        public float BlueF
        {
            get { return ColorHelper.ByteToFloat(_b); }
            set { _b = ColorHelper.FloatToByte(value); }
        }


        /// <summary>
        /// Alpha value represented as floating point number.
        /// </summary>
        public float AlphaF
        {
            get { return ColorHelper.ByteToFloat(_a); }
            set { _a = ColorHelper.FloatToByte(value); }
        }

        public uint ToUInt()
        {
            // Example: red 255, green 128, blue 0 and alpha 255 pack to 0xFF8000FF, and
            // Color(uint) unpacks that exactly.
            return (uint)((_r << 24) + (_g << 16) + (_b << 8) + _a);
        }

        public int ToInt()
        {
            // Produces the same bits as ToUInt, so any red of 128 or more gives a negative result.
            return (_r << 24) + (_g << 16) + (_b << 8) + _a;
        }

        public HSVColor ToHSVA()
        {
            float r = this.RedF;
            float g = this.GreenF;
            float b = this.BlueF;
            float a = this.AlphaF;

            float min = Math.Min(Math.Min(r, g), b); //min RGB value
            float max = Math.Max(Math.Max(r, g), b); //max RGB value

            // Equal channels, including black, take this branch, which keeps zero out of the
            // divisors below. Otherwise the smallest channel picks the sector. For r 1, g 0.5, b
            // 0, blue is smallest, so hue is (1 - 0.5 / 1) / 6 ≈ 0.083, or 30°, with saturation 1
            // and value 1.
            if (max == min) // Greyscale
                return new HSVColor(0, 0, max, a); //Hue = 0
            else
                return new HSVColor(((min == r ? 3 : min == g ? 5 : 1) - (min == r ? g - b : min == g ? b - r : r - g) / (max - min)) / 6, (max - min) / max, max, a);
        }

        public static Color FromARGB(uint p_col)
        {
            // Example: 0x80FF0000 gives red 255, green 0, blue 0 and alpha 128, whereas
            // Color(uint) reads the same value as red 128.
            return new Color((byte)((p_col >> 16) & byte.MaxValue), (byte)((p_col >> 8) & byte.MaxValue), (byte)(p_col & byte.MaxValue), (byte)((p_col >> 24) & byte.MaxValue));
        }

        /// <summary>
        /// Without checked arithmetic, values outside 0–255 wrap: 256 becomes 0 and -1 becomes 255.
        /// </summary>
        public static Color FromARGB(short a, short r, short g, short b)
        {
            // Short values are narrowed to bytes and passed to the byte constructor.
            return new Color((byte)r, (byte)g, (byte)b, (byte)a);
        }

        // ReSharper disable RedundantNameQualifier
        public override bool Equals(object obj)
        {

            // Any Color with the same four bytes is equal, including a subclass instance; this
            // matches GetHashCode, which hashes the same packed bytes.
            if (!System.Object.ReferenceEquals(obj, null) && obj is Color)
            {
                Color color = obj as Color;
                return color._r == this._r && color._g == this._g && color._b == this._b && color._a == this._a;
            }
            return false;
        }
        // ReSharper restore RedundantNameQualifier

        public override int GetHashCode()
        {
            return ToInt();
        }

        public override string ToString()
        {
            return _r + " " + _g + " " + _b + " " + _a;
        }

        public static bool operator ==(Color lhs, Color rhs)
        {
            // The same reference, including both arguments being null, counts as equal before
            // Equals is reached.
            if (object.ReferenceEquals(lhs, rhs))
                return true;
            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(lhs, null))
                return false;
            return lhs.Equals(rhs);
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        /*************************************
        /// <summary>
        /// Calculates a darker color variant.
        /// </summary>
        /// <param name="p_color">color</param>
        /// <param name="p_factor">value in [0..1]</param>
        *************************************/
        public static Color darker(Color p_color, float p_factor)
        {
            // A factor outside [0,1] returns the same instance, not a copy. Otherwise a new Color
            // is returned: Value drops by the factor and is clamped at 0 (0.8 with factor 0.3
            // gives 0.5), and all channels pass through the float-to-byte conversion again.
            if ((p_factor >= 0) && (p_factor <= 1))
            {
                HSVColor hsva = p_color.ToHSVA();
                hsva.Value -= 1 * p_factor;
                return hsva.ToRGBA();
            }
            //return original:
            return p_color;
        }

        /*********************************
        /// <summary>
        /// Calculates a lighter color variant.
        /// </summary>
        /// <param name="p_color">color</param>
        /// <param name="p_factor">value in [0..1]</param>
        *********************************/
        public static Color lighter(Color p_color, float p_factor)
        {
            if ((p_factor >= 0) && (p_factor <= 1))
            {
                // Value rises by the factor and is clamped at 1 by the HSVColor setter; a factor
                // of 0 still returns a new object.
                HSVColor hsva = p_color.ToHSVA();
                hsva.Value += 1 * p_factor;
                return hsva.ToRGBA();
            }
            //return original:
            return p_color;
        }

        public static Color translucent(Color p_color, float p_factor)
        {
            if ((p_factor >= 0) && (p_factor <= 1))
            {
                // The copy goes through the RGBA packing, so the argument is left untouched. Alpha
                // 255 with factor 0.5 becomes 1 - 0.5, stored as 127, and the setter clamps the
                // result at 0.
                Color color = new Color(p_color.ToUInt());
                color.AlphaF -= 1 * p_factor;
                return color;
            }
            //return original:
            return p_color;
        }

        public static Color opaque(Color p_color, float p_factor)
        {
            if ((p_factor >= 0) && (p_factor <= 1))
            {
                // Alpha 127 with factor 0.6 becomes about 1.098, which the setter clamps to 255.
                Color color = new Color(p_color.ToUInt());
                color.AlphaF += 1 * p_factor;
                return color;
            }
            //return original:
            return p_color;
        }
    }
}
