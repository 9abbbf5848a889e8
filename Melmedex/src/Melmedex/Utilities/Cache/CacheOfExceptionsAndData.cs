using System;

namespace Melmedex.Utilities.Cache
{
    /// <summary>
    /// Stores a value or an exception in a cache. If the construction of the value throws an exception  
    /// the exception is cached in place of the value and re-thrown when the value is then accessed.
    /// </summary>
    public class CacheOfExceptionsAndData<TKey, TValue>
    {
        /// <summary>
        /// Constructs a cache with the given strategy and value constructor to which to pass keys.
        /// </summary>
        /// 
        /// <param name="strategy">
        /// Pass an existing cache strategy, e.g. <see cref="ApplicationWideCacheStrategies.DictionaryLocking"/>, 
        /// <see cref="ApplicationWideCacheStrategies.DirectAccess"/>.
        /// </param>
        /// <param name="valueConstructor">
        /// The method to be called to construct value corresponding to a key.
        /// </param>
        public CacheOfExceptionsAndData(ICacheStrategy strategy, Func<TKey, TValue> valueConstructor)
        {
            // Both results and exceptions are stored, so a failing key is built only once and then
            // fails again from the cache.
            _cache = new Cache<TKey, IFunctionCallResult<TValue>>(strategy);
            _valueConstructor = valueConstructor;
        }

        /// <summary>
        /// Gets a value from the cache, constructing it if it isn't currently present. If construction fails 
        /// it will be cached as an exception and the exception will be re-thrown.
        /// </summary>
        /// <param name="key"> The key by which to access a value. May not be null. </param>
        public TValue Get(TKey key)
        {
            // For a cached failure, Result throws a new InvalidOperationException wrapping the
            // original exception on every access.
            return GetFunctionCallResult(key).Result;
        }

        /// <summary>
        /// Gets a function-call result from the cache, constructing it if it isn't currently present. If construction fails 
        /// it will be cached as an exception.
        /// </summary>
        /// <param name="key"> The key by which to access a value. May not be null. </param>
        public IFunctionCallResult<TValue> GetFunctionCallResult(TKey key)
        {
            return _cache.Get(key, () => {
                try
                {
                    // Every exception is captured, including ones from bugs in the constructor;
                    // they are cached permanently until the cache is cleared.
                    return new ValidResult<TValue>(_valueConstructor(key));
                }
                catch (Exception e)
                {
                    return new InvalidResult<TValue>(e);
                }
            });
        }

        private Cache<TKey, IFunctionCallResult<TValue>> _cache;
        private Func<TKey, TValue> _valueConstructor;
    }

    internal class InvalidResult<T> : IFunctionCallResult<T>
    {
        public InvalidResult(Exception exception)
        {
            Exception = exception;
        }

        public bool ThrewException { get { return true; } }

        public T Result
        {
            get
            {
                // A new wrapper is created each time, so the original stack trace is kept as the
                // inner exception.
                throw new InvalidOperationException(Exception.Message, Exception);
            }
        }

        public Exception Exception { get; private set; }
    }
}
