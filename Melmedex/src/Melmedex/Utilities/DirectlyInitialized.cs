namespace Melmedex.Utilities
{
    /// <summary>
    /// Variant of <see cref="ThreadPoolInitialized"/> for initialization of singletons
    /// initializes directly, not on threadpool.
    /// </summary>
    public class DirectlyInitialized<T>
    {
        /// <summary>
        /// Code you give to initialize the object returned by Value.
        /// </summary>
        public delegate T Initializer();

        private T _value;

        
        public DirectlyInitialized(Initializer callback)
        {
            // Runs the callback synchronously, so its exception propagates from the constructor
            // and Value just returns the stored result.
            _value = callback();
        }

        
        public T Value
        {
            get
            {
                return _value;
            }
        }
    }
}
