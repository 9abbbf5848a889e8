using System.Collections.Generic;
using Melmedex.Utilities.Collections;

namespace Melmedex.Utilities.Apip
{
    /// <summary>
    /// Custom counter for APIP data collection.
    /// </summary>
    internal class ApipCounter
    {
        private Dictionary<string, int> _data = new Dictionary<string, int>();
        /// <summary>
        /// Every read and write of _data goes through this lock, including the swap in
        /// GetAllAndClear.
        /// </summary>
        private object _lockObj = new object();

        /// <summary>
        /// Increments the data counter by the given key. If the key doesn't exist, it is created and initialized to 1.
        /// </summary>
        /// <param name="key">The key identifying the counter.</param>
        public void Increment(string key)
        {
            lock (_lockObj)
            {
                if (_data.ContainsKey(key))
                {
                    _data[key]++;
                    return;
                }

                // The first increment of an unseen key starts its count at 1.
                _data[key] = 1;
            }
        }

        public void IncrementBy(string key, uint count)
        {
            lock (_lockObj)
            {
                if (_data.ContainsKey(key))
                {
                    _data[key] += (int) count;
                    return;
                }

                _data[key] = (int) count;
            }
        }

        public ReadOnlyDictionary<string, int> GetAllAndClear()
        {
            lock (_lockObj)
            {
                // Taking the snapshot and resetting under one lock means no increment can land
                // between the two and be lost.
                var result = _data.ToReadOnlyDictionary();
                // Replacing the dictionary rather than clearing it leaves the returned snapshot
                // unaffected, even if it wraps the old dictionary.
                _data = new Dictionary<string, int>();
                return result;
            }
        }

        internal bool TryGet(string key, out int count)
        {
            lock (_lockObj)
            {
                return _data.TryGetValue(key, out count);
            }
        }
    }
}
