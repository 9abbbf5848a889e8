using System.Collections.Generic;

namespace Melmedex.Utilities.Cache
{
    /// <summary>
    /// Stores a collection of values accessed by a key, using the given cache strategy to insure
    /// the thread safety of the underlying dictionary used to store the values.
    /// </summary>
    /// 
    /// <typeparam name="TKey"> The type of the key. </typeparam>
    /// <typeparam name="TValue"> The type of the values. </typeparam>
    public class Cache<TKey, TValue>
    {
        /// <summary>
        /// Constructs a cache with the given strategy.
        /// </summary>
        /// 
        /// <param name="strategy">
        /// Pass an existing cache strategy, e.g. <see cref="ApplicationWideCacheStrategies.DictionaryLocking"/>, 
        /// <see cref="ApplicationWideCacheStrategies.DirectAccess"/>.
        /// </param>
        public Cache(ICacheStrategy strategy) : this(strategy, new Dictionary<TKey, TValue>())
        {
            
        }

        /// <summary>
        /// Internal so other code can supply its own dictionary, for example in tests; it must not
        /// be shared unless under the same strategy.
        /// </summary>
        internal Cache(ICacheStrategy strategy, IDictionary<TKey, TValue> dictionary)
        {
            _strategy = strategy;
            _dictionary = dictionary;
        }

        /// <summary>
        /// Gets a value from the cache, constructing it if it isn't currently present. If construction fails 
        /// it will not be cached.
        /// </summary>
        /// <param name="key"> The key by which to access a value. May not be null. </param>
        /// <param name="valueConstructor"> 
        /// A method used to construct a value, if required. May not be null. Cannot return null.
        /// </param>
        public TValue Get(TKey key, System.Func<TValue> valueConstructor)
        {
            TValue value;
            bool gotValue;
            // The disposable returned by the strategy must be disposed to leave the access scope;
            // using ensures this also happens on exceptions.
            using (_strategy.DuringDictionaryAccess())
            {
                gotValue = _dictionary.TryGetValue(key, out value);
            }

            // A cached default value, such as null, still counts as present because TryGetValue
            // reports success.
            if (!gotValue)
            {
                value = valueConstructor();
                using (_strategy.DuringDictionaryAccess())
                {
                    // The indexer is used instead of Add, so an entry stored by a racing thread is
                    // overwritten rather than causing a throw.
                    _dictionary[key] = value;
                }
            }

            return value;
        }

        /// <summary>
        /// Clears all values in the cache.
        /// </summary>
        public void Clear()
        {
            using (_strategy.DuringDictionaryAccess())
            {
                _dictionary.Clear();
            }
        }

        internal ICacheStrategy Strategy { get { return _strategy; } }

        private IDictionary<TKey, TValue> _dictionary;
        private ICacheStrategy _strategy;
    }
}
