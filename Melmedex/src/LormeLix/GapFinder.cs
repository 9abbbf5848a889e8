#region Using directives

using System;
using System.Collections.Generic;

#endregion
namespace LormeLix
{
    /// <summary>
    /// Utility class for finding gaps between consumed regions
    /// </summary>
    public class GapFinder
    {
        /// <summary>
        /// Range representation.
        /// </summary>
        private class Pair
        {
            /// <summary>
            /// Init constructor.
            /// </summary>
            /// <param name="start"></param>
            /// <param name="end"></param>
            public Pair(float start, float end)
            {
                Start = start;
                End = end;
            }

            /// <summary>
            /// Returns true if this pair entirely contains or overlaps the passed-in range
            /// </summary>
            /// <param name="start"></param>
            /// <param name="end"></param>
            /// <returns></returns>
            public bool Overlaps(float start, float end)
            {
                // Both comparisons are strict, so ranges that only share an end point do not count
                // as overlapping.
                return start < End && end > Start;
            }

            /// <summary>
            /// The starting point of the pair.
            /// </summary>
            public float Start;
            /// <summary>
            /// The ending point of the pair.
            /// </summary>
            public float End;
        }

        /// <summary>
        /// .ctor
        /// </summary>
        public GapFinder() { }
        
        private List<Pair> _consumed = new List<Pair>();

        /// <summary>
        /// Ranges are stored in insertion order. Duplicates and overlapping ranges are kept as
        /// given, and start is not checked against end.
        /// </summary>
        public void Consume(float start, float end)
        {
            _consumed.Add(new Pair(start, end));
        }

        /// <summary>
        /// Touching ranges do not overlap. For example, with 0..10 consumed, 10..20 fits.
        /// </summary>
        public bool Fits(float start, float end)
        {
            // The range fits if it does not overlap any consumed space
            foreach(Pair p in _consumed)
            {
                if (p.Overlaps(start, end))
                    return false;
            }
            return true;
        }

        /** Find the nearest place to the desired minimum which is
        at least the required size
        @param min The minimum location
        @param size The size
        @param space The buffer space round the gap
        @returns The actual location of the start of the space required,
        including the buffer zone
        */
        public float FindGap(float min, float size, float space)
        {
            // Each jump can push start into a range already checked earlier in the list, so the
            // whole list is scanned again until one pass finds no overlap. The returned start is
            // never less than min.
            bool wasOverlap = false;
            float start = min;
            do
            {
                // All I need to do is process overlaps
                wasOverlap = false;
                foreach(Pair p in _consumed)
                {
                    // The range tested is the requested size with half the buffer added on each
                    // side. For example, min 0, size 10 and space 2 tests -1..11.
                    if (p.Overlaps(
                        start - space / 2, 
                        start + size + space / 2))
                    {
                        // Skip to after this gap
                        start = p.End + space;
                        wasOverlap = true;
                    }
                }

                // Keep checking until we no longer overlap
            } while (wasOverlap);
            return start;
        }


    }
}
