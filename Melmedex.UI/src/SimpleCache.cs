/*
 * Holds a plain key-to-object map for one container. A switch stops new entries from being stored
 * but leaves existing ones readable. A lookup of a missing key returns null, or default(T) in the
 * typed form, rather than throwing.
 */
using System.Diagnostics;
using System.Collections.Generic;

namespace Melmedex.UI
{
    public class SimpleCache
    {
        protected int _hits = 0;
        protected IDictionary<object, object> _data = new Dictionary<object, object>();
        protected bool _enabled = true;

        protected internal SimpleCache() { }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public int Hits
        {
            get
            {
                return _hits;
            }
        }

        /// <summary>
        /// Calls to AddHits are removed unless DEBUG is defined, so Hits counts only in DEBUG
        /// builds.
        /// </summary>
        [Conditional("DEBUG")]
        protected void AddHits(object key)
        {
            _hits++;
        }

        public object this[object key]
        {
            get { return GetData(key); }
            set { AddData(key, value); }
        }

        public void AddData(object key, object value)
        {
            // When disabled, writes are discarded silently, while HasData and GetData still see
            // earlier entries.
            if (Enabled)
                _data[key] = value;
        }

        public bool HasData(object key)
        {
            return _data.ContainsKey(key);
        }

        public object GetData(object key)
        {
            object value;
            if (_data.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        public T GetData<T>(object key)
        {
            object value;
            if (_data.TryGetValue(key, out value))
            {
                // A stored value of another type makes this cast throw InvalidCastException.
                return (T)value;
            }
            return default(T);
        }

        public virtual void Clear()
        {
            _hits = 0;
            _data.Clear();
        }
    }
}
