/*
 * Holds a colour as hue, saturation, value and alpha, each a float in [0,1]: the float
 * constructors and setters clamp, and the packed-integer constructors divide a byte by 255. Hue is
 * a fraction of a full turn, so 0.25 means 90°, and the ushort constructors take degrees. ToRGBA
 * turns the colour back into a Color, which Color's darker and lighter use after adjusting Value.
 * Packing into int or uint scales each component to one byte in hue, saturation, value, alpha
 * order, and Equals treats hue 0 and hue 1 as the same red.
 */
using System;
using System.Globalization;


namespace Melmedex.Utilities
{
    public class HSVColor
    {
        /// <summary>
        /// Hue
        /// </summary>
        private float _hue;

        /// <summary>
        /// Saturation
        /// </summary>
        private float _sat;

        /// <summary>
        /// Value
        /// </summary>
        private float _val;

        /// <summary>
        /// Alpha channel - Opaqueness -
        /// </summary>
        private float _alpha = 1;

        public HSVColor()
        {
        }

        /// <summary>
        /// Out-of-range inputs are clamped, not rejected: hue 1.5 becomes 1 and saturation -0.1
        /// becomes 0.
        /// </summary>
        public HSVColor(float p_hue, float p_sat, float p_val, float p_alpha)
        {
            this._hue = ColorHelper.FloatToPercent(p_hue);
            this._sat = ColorHelper.FloatToPercent(p_sat);
            this._val = ColorHelper.FloatToPercent(p_val);
            this._alpha = ColorHelper.FloatToPercent(p_alpha);
        }

        /// <summary>
        /// Alpha keeps its field default of 1, which is fully opaque; the same holds for the
        /// three-argument ushort constructor.
        /// </summary>
        public HSVColor(float p_hue, float p_sat, float p_val)
        {
            this._hue = ColorHelper.FloatToPercent(p_hue);
            this._sat = ColorHelper.FloatToPercent(p_sat);
            this._val = ColorHelper.FloatToPercent(p_val);
        }

        public HSVColor(ushort p_hue, float p_sat, float p_val, float p_alpha)
        {
            this._hue = HueToFloat(p_hue);
            this._sat = ColorHelper.FloatToPercent(p_sat);
            this._val = ColorHelper.FloatToPercent(p_val);
            this._alpha = ColorHelper.FloatToPercent(p_alpha);
        }

        public HSVColor(ushort p_hue, float p_sat, float p_val)
        {
            this._hue = HueToFloat(p_hue);
            this._sat = ColorHelper.FloatToPercent(p_sat);
            this._val = ColorHelper.FloatToPercent(p_val);
        }

        /// <summary>
        /// Unpacks each byte to a fraction of 255, including hue, as ToInt packs it.
        /// </summary>
        public HSVColor(int p_col)
        {
            this._hue = ColorHelper.ByteToFloat((byte)(p_col >> 24 & byte.MaxValue));
            this._sat = ColorHelper.ByteToFloat((byte)(p_col >> 16 & byte.MaxValue));
            this._val = ColorHelper.ByteToFloat((byte)(p_col >> 8 & byte.MaxValue));
            this._alpha = ColorHelper.ByteToFloat((byte)(p_col & byte.MaxValue));
        }

        public HSVColor(uint p_col)
        {
            this._hue = ColorHelper.ByteToFloat((byte)((p_col >> 24) & byte.MaxValue));
            this._sat = ColorHelper.ByteToFloat((byte)((p_col >> 16) & byte.MaxValue));
            this._val = ColorHelper.ByteToFloat((byte)((p_col >> 8) & byte.MaxValue));
            this._alpha = ColorHelper.ByteToFloat((byte)(p_col & byte.MaxValue));
        }

        /// <summary>
        /// Hue defines the color Trade: red, yellow, green, cyan, blue or magenta.
        /// </summary>
        /// <remarks>Range is in [0,1].</remarks>
        public float Hue
        {
            get { return _hue; }
            set { _hue = ColorHelper.FloatToPercent(value); }
        }

        /// <summary>
        /// Saturation is an expression for a color's difference from neutral colors (like gray and white). 
        /// </summary>
        /// <remarks>Range is in [0,1].</remarks>
        public float Sat
        {
            get { return _sat; }
            set { _sat = ColorHelper.FloatToPercent(value); }
        }

        /// <summary>
        /// Value (or Brightness) is a relative measure of a color's luminance (or darkness).
        /// </summary>
        /// <remarks>Range is in [0,1].</remarks>
        public float Value
        {
            get { return _val; }
            set { _val = ColorHelper.FloatToPercent(value); }
        }

        /// <summary>
        /// Represents the opacity of a color.
        /// </summary>
        /// <remarks>Range is in [0,1].</remarks>
        public float Alpha
        { 
            get { return _alpha; }
            set { _alpha = ColorHelper.FloatToPercent(value); }
        }

        /// <summary>
        /// Hue is packed as a fraction of 255, like the other components, so it fits in the 8-bit
        /// slot.
        /// </summary>
        public uint ToUInt()
        {
            // Each component is truncated after scaling, so hue 0.5 puts 127 in the top byte, and
            // unpacking it through HSVColor(uint) returns about 0.498, not 0.5.
            return ((uint)(_hue * 255) << 24) + ((uint)(_sat * 255) << 16) + ((uint)(_val * 255) << 8) + (uint)(_alpha * 255);
        }

        public int ToInt()
        {
            // Produces the same bits as ToUInt, so a hue byte of 128 or more makes the result
            // negative.
            return ((int)(_hue * 255) << 24) + ((int)(_sat * 255) << 16) + ((int)(_val * 255) << 8) + (int)(_alpha * 255);
        }

        public Color ToRGBA()
        {
            Color color = new Color();
            color.AlphaF = _alpha;

            // With no saturation every channel equals the value, so value 0.5 gives grey 127;
            // alpha was already set above.
            if (_sat == 0) //Gray-scale color
            {
                color.Red = color.Green = color.Blue = (byte)(_val * 255);
            }
            else
            {
                float hue = _hue;
                float sat = _sat;
                float val = _val;

                // Scales hue into six 60° sectors. Hue 0.083 (30°) gives 0.5 in sector 0; because
                // the sector is even, the fraction flips to 0.5. With saturation and value 1 that
                // makes p1 = 0 and p2 = 0.5, so the result is Color(1, 0.5, 0), or bytes 255, 127,
                // 0.
                float nHue = (hue * 360f) / 60f; //To temporary hexagon
                int nFloorHue = (int)Math.Floor(nHue); //To temporary (integer) triangle
                float nTempHue = nHue - nFloorHue;

                // Flipping in even sectors makes p2 rise across the sector for the channel that is
                // increasing; in odd sectors p2 falls for the channel that is decreasing.
                if ((nFloorHue & 1) == 0)
                {
                    nTempHue = 1 - nTempHue;
                }

                // p1 is the smallest channel value and p2 the one moving between p1 and val within
                // the sector.
                float p1 = val * (1 - sat);
                float p2 = val * (1 - sat * nTempHue);

                // Hue 1 gives sector 6, which is handled like sector 0 so that full-turn red
                // matches hue 0; sector 5 uses the default case.
                switch (nFloorHue)
                {
                    case 0: color = new Color(val, p2, p1, _alpha); break;
                    case 1: color = new Color(p2, val, p1, _alpha); break;
                    case 2: color = new Color(p1, val, p2, _alpha); break;
                    case 3: color = new Color(p1, p2, val, _alpha); break;
                    case 4: color = new Color(p2, p1, val, _alpha); break;
                    case 6: color = new Color(val, p2, p1, _alpha); break;
                    default: color = new Color(val, p1, p2, _alpha); break;
                }
            }

            return color;
        }

        const ushort MaxHueInDegrees = 360;

        /// <summary>
        /// Degrees above 360 are capped, then divided by 360: 90 gives 0.25 and 500 gives 1.
        /// </summary>
        private static float HueToFloat(ushort p_hue)
        {
            if (p_hue > MaxHueInDegrees) { p_hue = MaxHueInDegrees; }
            return p_hue / (MaxHueInDegrees * 1f);
        }

        // ReSharper disable RedundantNameQualifier
        public override bool Equals(object obj)
        {
            if (!System.Object.ReferenceEquals(obj, null) && obj is HSVColor)
            {
                HSVColor color = obj as HSVColor;

                // Hue 0 and hue 1 both stand for red, so either matches either; all other
                // components are compared as exact floats.
                bool sameHue = (_hue == 0f || _hue == 1f) ? (color._hue == 0f || color._hue == 1f) : color._hue == _hue;

                return sameHue && color._sat == this._sat && color._val == this._val && color._alpha == this._alpha;
            }
            return false;
        }
        // ReSharper restore RedundantNameQualifier

        public override string ToString()
        {
            // Prints each component as a percentage in the current culture, so the decimal
            // separator can vary; hue is a percentage here too, not degrees.
            return (_hue * 100) + " " + (_sat * 100) + " " + (_val * 100) + " " + (_alpha * 100);
        }

        public string ToStringInNeutralFormat()
        {
            // Prints the same percentages in invariant culture, so saturation 0.5 prints as 50 and
            // 0.125 as 12.5.
            return (_hue * 100).ToString(CultureInfo.InvariantCulture) + " " + (_sat * 100).ToString(CultureInfo.InvariantCulture) + 
                " " + (_val * 100).ToString(CultureInfo.InvariantCulture) + " " + (_alpha * 100).ToString(CultureInfo.InvariantCulture);
        }

        public static bool operator ==(HSVColor lhs, HSVColor rhs)
        {
            // The same reference, including both arguments being null, counts as equal before
            // Equals is reached.
            if (object.ReferenceEquals(lhs, rhs))
                return true;
            if (object.ReferenceEquals(lhs, null) || object.ReferenceEquals(lhs, null))
                return false;
            return lhs.Equals(rhs);
        }

        public static bool operator !=(HSVColor lhs, HSVColor rhs)
        {
            return !(lhs == rhs);
        }
    }
}
