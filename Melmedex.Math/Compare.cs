namespace Melmedex.Math
{
    /// <summary>
    /// Compares floating point values within a tolerance.
    /// </summary>
    public static class Compare
    {
        private const double AbsoluteTolerance = 1e-12;
        private const double RelativeTolerance = 1e-9;

        /// <summary>
        /// True when a and b differ by no more than a fixed small amount.
        /// </summary>
        public static bool EqualAbsolute(double a, double b)
        {
            return a == b || System.Math.Abs(a - b) <= AbsoluteTolerance;
        }

        /// <summary>
        /// True when a and b differ by no more than a small fraction of the larger of the two.
        /// </summary>
        public static bool EqualRelative(double a, double b)
        {
            return a == b || System.Math.Abs(a - b) <= RelativeTolerance * System.Math.Max(System.Math.Abs(a), System.Math.Abs(b));
        }
    }
}
