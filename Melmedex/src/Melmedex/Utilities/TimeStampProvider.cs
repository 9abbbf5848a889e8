namespace Melmedex.Utilities
{
    using System.Threading;
    using Sdk;

    /// <summary>
    /// A simple class to vend out time stamps.
    /// It uses the functionality in System.Threading for imposing thread atomicity 
    /// (hence thread safety for concurrent use by multiple components) in updating and 
    /// reading its state.
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public class TimeStampProvider
    {
        [Published(SupportLevel.MelmedexInternal)]
        public TimeStampProvider()
        {
            _timeStamp = 0;
        }

        [Published(SupportLevel.MelmedexInternal)]
        public TimeStampProvider(long init)
        {
            _timeStamp = init;
        }

        /// <summary>
        /// When called advances the counter in its state and returns the new value.
        /// </summary>
        /// <returns></returns>
        [Published(SupportLevel.MelmedexInternal)]
        public long Next()
        {
            // Returns the incremented value, so a default provider's first Next is 1 and new
            // TimeStampProvider(10) first gives 11. Concurrent calls never get the same value
            // unless Top is set backwards.
            return Interlocked.Increment(ref _timeStamp);
        }

        /// <summary>
        /// Returns the current value of the counter in its state.
        /// </summary>
        [Published(SupportLevel.MelmedexInternal)]
        public long Top
        {
            get
            {
                return _timeStamp;
            }
            set
            {
                // Interlocked.Exchange makes the 64-bit write atomic with respect to concurrent
                // Next calls.
                Interlocked.Exchange(ref _timeStamp, value);
            }
        }

        #region Private State.

        private long _timeStamp = 0;

        #endregion
    }
}
