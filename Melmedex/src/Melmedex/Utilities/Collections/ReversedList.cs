/*
 * Gives a reversed-index view over a list without copying it, and reads and writes go to that
 * list.
 */
using System.Collections.Generic;

namespace Melmedex.Utilities.Collections
{
    public class ReversedList<T>
    {
        private IList<T> _forwards;

        public ReversedList(IList<T> forwards)
        {
            _forwards = forwards;
        }

        public T this[int index]
        {
            get { return _forwards[convertIndexReverseToForwards(index)]; }
            set { _forwards[convertIndexReverseToForwards(index)] = value; }
        }

        private int convertIndexReverseToForwards(int index)
        {
            // With Count 5, index 0 maps to 4 and index 4 to 0; an index outside 0..Count-1 maps
            // outside too, and the underlying list decides what happens.
            return _forwards.Count - index - 1;
        }

        public int Count => _forwards.Count;
    }
}
