namespace Melmedex.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Melmedex.Utilities.Sdk;

    /// <summary>
    ///  Give access to the alphabetical text equivalent of a given number.</summary>
    [Published]
    public sealed class IDManager
    {

        /// <summary>
        /// Returns the alphabetic text equivalent of a given number.<para />
        /// <b>Example</b>: 15 would return "P".</summary>
        [Published(SupportLevel.Wrapable)]
        public static string GetAlphabeticLabelFromIndex(int index)
        {
            var labels = new StringBuilder();
            int dividend = index;
            int quotient = -1;
            int remainder = -1;

            // Bijective base-26: each step takes one letter, then subtracts 1 so that 26 becomes
            // "AA" rather than "BA". Examples: 0 gives "A", 25 gives "Z", 26 gives "AA", 27 gives
            // "AB".
            while (quotient != 0)
            {
                quotient = System.Math.DivRem(dividend, 26, out remainder);
                labels.Insert(0, Char.ConvertFromUtf32('A' + remainder));
                dividend = quotient - 1;
            }

            return labels.ToString();
        }

        /// <summary>
        /// Returns the alphabetic text equivalent of a coordinate.<para />
        /// <b>Example</b>: Row 15, column 0 would return "A15".</summary>
        [Published]
        public static string GetAlphabeticLabelFromCoordinate(Coordinate coordinate)
        {
            // Column letters come first, then the row number unchanged, so row 15, column 0 gives
            // "A15".
            return IDManager.GetAlphabeticLabelFromIndex(coordinate.Column) +
                   coordinate.Row;
        }

        /// <summary>
        /// Gets the alphabetic label from coordinate.
        /// </summary>
        /// <param name="coordinates">The coordinates.</param>
        /// <returns></returns>
        public static string GetAlphabeticLabelFromCoordinate(IEnumerable<Coordinate> coordinates)
        {
            // Several coordinates are joined with commas, for example "A1,B2"; an empty sequence
            // gives an empty string.
            return string.Join(",", coordinates.Select(GetAlphabeticLabelFromCoordinate));
        }
    }

    /// <summary>
    ///  Coordinate of a cell element in a table.</summary>
    [Published]
    public struct Coordinate
    {
        /// <summary>
        /// The cell's row.</summary>
        [Published]
        public int Row;
        /// <summary>
        /// The cell's column.</summary>
        [Published]
        public int Column;

        private Coordinate(int row, int col)
        {
            Row = row;
            Column = col;
        }
    }
}
