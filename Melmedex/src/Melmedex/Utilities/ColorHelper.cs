namespace Melmedex.Utilities
{
    internal class ColorHelper
    {
        // Converts an RGB value expressed with floats in the range of 0-1 to its byte representation
        internal static byte FloatToByte(float comp)
        {
            // Clamping first keeps the product within 0-255; the cast truncates, so 0.5 gives 127.
            return (byte)(FloatToPercent(comp) * 255);
        }

        // Clamps an RGB value expressed as a float to the range of 0-1
        internal static float FloatToPercent(float comp)
        {
            if (comp <= 0f)
            {
                return 0f;
            }
            else if (comp >= 1f)
            {
                return 1f;
            }
            else
            {
                return comp;
            }
        }

        // Converts an RGB value expressed with bytes in the range of 0-255 to its float representation
        internal static float ByteToFloat(byte comp)
        {
            // Exact inverse only at the ends: 255 gives 1, 127 gives about 0.498.
            return (float)(comp / 255f);
        }
    }
}
