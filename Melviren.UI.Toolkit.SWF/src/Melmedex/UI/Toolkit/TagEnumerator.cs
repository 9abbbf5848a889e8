/*
 * Adapts a non-generic enumerator into a typed one: each MoveNext advances the inner enumerator
 * and converts its element through the abstract ConvertIncomingToOutgoing, caching the result as
 * Current.
 */
using System.Collections;
using System.Collections.Generic;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Helper for implementation of Point, Points, Size, Rect, Path, RenderOperation enumerators
    /// </summary>
    abstract class TagEnumerator<INCOMING, OUTGOING> : IEnumerator<OUTGOING>
    {
        IEnumerator _enumerator;
        OUTGOING _current;

        protected abstract OUTGOING ConvertIncomingToOutgoing(INCOMING obj);

        public TagEnumerator(IEnumerator enumerator)
        {
            _enumerator = enumerator;
        }

        public OUTGOING Current
        {
            get { return _current; }
        }

        public void Dispose()
        {
            _enumerator = null;
            // After Dispose the inner enumerator is null, so this object cannot be used again.
            _current = default(OUTGOING);
        }

        object IEnumerator.Current
        {
            get { return _current; }
        }

        public bool MoveNext()
        {
            if (_enumerator.MoveNext())
            {

                object current = _enumerator.Current;
                // The element is cast to INCOMING before conversion; an element of another type
                // throws InvalidCastException.
                _current = ConvertIncomingToOutgoing((INCOMING)current);
                return true;
            }
            return false;
        }

        public void Reset()
        {
            // Current is cleared first, so it reads as default until the next successful MoveNext.
            _current = default(OUTGOING);
            _enumerator.Reset();
        }
    }
}
