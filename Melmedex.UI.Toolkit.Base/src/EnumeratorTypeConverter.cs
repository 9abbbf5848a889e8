/*
 * Adapts a non-generic enumerator into a typed IEnumerator<T> by casting each element as MoveNext
 * advances. Current is cached and keeps the last fetched value until the next MoveNext.
 */
using System.Collections;
using System.Collections.Generic;



namespace Melmedex.UI.Toolkit
{
    public class EnumeratorTypeConverter<T> : IEnumerator<T>
    {
        private IEnumerator _origEnumerator;
        private T _current;
        public EnumeratorTypeConverter(IEnumerator origEnumerator)
        {
            _origEnumerator = origEnumerator;
        }
        public T Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Clears the cached value and the reference to the wrapped enumerator; the wrapped one is
        /// not itself disposed.
        /// </summary>
        public void Dispose()
        {
            _current = default(T);
            _origEnumerator = null;
        }
        object IEnumerator.Current
        {
            get { return _current; }
        }
        public bool MoveNext()
        {
            if (_origEnumerator.MoveNext())
            {
                object objOrigType = _origEnumerator.Current;
                // A null element becomes default(T) instead of being cast, so a value-type T
                // yields its zero value rather than throwing on unboxing null.
                if (objOrigType == null)
                    _current = default(T);
                else
                    _current = (T)objOrigType;
                return true;
            }
            return false;
        }
        public void Reset()
        {
            // Rewinds only the wrapped enumerator; the cached Current is left unchanged.
            _origEnumerator.Reset();
        }
    }
}
