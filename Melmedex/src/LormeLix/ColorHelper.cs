namespace LormeLix
{
    internal class ColorHelper
    {
        /// <summary>
        /// Converts a float (percentage) to a byte (range [0..1] to [0..255]).
        /// </summary>
        /// <param name="comp">value in [0..1]</param>
        internal static byte FloatToByte(float comp)
        {
            // Values are clamped to [0,1] and truncated, so 0.999 gives 254 and only 1 or more
            // gives 255.
            return (byte)(FloatToPercent(comp) * byte.MaxValue); 
        }

        internal static float FloatToPercent(float comp)
        {
            if (comp <= 0) { return 0; }
            if (comp >= 1) { return 1; }
            return comp;
        }

        internal static float ByteToFloat(byte comp)
        {
            return comp / 255f;
        }
    }
}
