/*
 * Records consumed float ranges and searches for free space among them; ranges are kept in
 * insertion order and are never merged or removed.
 */
using System.Collections.Generic;

namespace Melmedex.Utilities
{
    public class GapFinder
    {
        public void Consume(float start, float end)
        {
            _consumed.Add(new Pair(start, end));
        }

        public bool Fits(float start, float end)
		{
			foreach (Pair pair in _consumed)
			{
				if (pair.Overlaps(start, end))
				{
					return false;
				}
			}
			return true;
		}

		public float FindGap(float min, float size, float space)
		{
			bool someOverlaps = false;
			float start = min;
			do {
				someOverlaps = false;
				foreach (Pair pair in _consumed)
				{
					// Each overlapping range pushes start to its end plus space, and passes repeat
					// until none overlaps; for example, with [0,10] consumed, min 0, size 5 and
					// space 2, the window (-1,6) overlaps, so the result is 12.
					if (pair.Overlaps(start - space/2, start + size + space/2)) {
						start = pair.End + space;
						someOverlaps = true;
					}
				}
			} while (someOverlaps);
			
			return start;
		}

		private List<Pair> _consumed = new List<Pair>();

		private class Pair
		{
			public float Start;
			public float End;
			
			public Pair(float start, float end)
			{
				Start = start;
				End = end;
			}

			public bool Overlaps(float start, float end)
			{
				return start < End && end > Start;
			}
		}
    }
}
