using System;
using System.Threading;

namespace Melmedex.UI.Toolkit.QT
{
    // Wrapper for QT Invoke and BeginInvoke

    /// <summary>
    /// Member functions related to performing delegates in the context of waiting for an asynchronous call to complete.
    /// </summary>
    internal class InvokeClass : IAsyncResult
    {
        private Delegate _method;
        private object[] _args;
        private object _returnValue;
        private ManualResetEvent _event;
        private Exception thrownException = null;
        private bool _isSynch;
        private bool _isCompleted = false;

        /// <summary>
        /// Constructor of invoke class
        /// </summary>
        /// <param name="method">Delegate to perform</param>
        /// <param name="args">Arguments to the method</param>
        /// <param name="isSynch">Indicates whether this is synchronous call</param>
        internal InvokeClass(Delegate method, object[] args, bool isSynch)
        {
            _method = method;
            _args = args;

            _returnValue = null;
            // Created unsignaled. The same handle is returned by AsyncWaitHandle and Event.
            _event = new ManualResetEvent(false);

            this._isSynch = isSynch;
            this.thrownException = null;
        }

        /// <summary>
        /// Gets a user-defined object that qualifies or contains information about an asynchronous operation.
        /// </summary>
        public object AsyncState
        {
            get
            {
                // This always returns null, since no state object is kept.
                return null;
            }
        }

        /// <summary>
        /// Gets a WaitHandle that is used to wait for an asynchronous operation to complete.
        /// </summary>
        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get
            {
                return _event;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the asynchronous operation completed synchronously.
        /// </summary>
        public bool CompletedSynchronously
        {
            get
            {
                // Reports the flag given at construction, not how the call actually ran.
                return _isSynch;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the asynchronous operation has completed.
        /// </summary>
        public bool IsCompleted
        {
            get
            {
                return _isCompleted;
            }
        }

        /// <summary>
        /// Delegate to perform
        /// </summary>
        internal System.Delegate Method
        {
            get
            {
                return _method;
            }
            set
            {
                _method = value;
            }
        }

        /// <summary>
        /// Arguments to the method
        /// </summary>
        internal object[] Args
        {
            get
            {
                return _args;
            }
            set
            {
                _args = value;
            }
        }

        /// <summary>
        /// Return value from delegate method
        /// </summary>
        internal object ReturnValue
        {
            get
            {
                return _returnValue;
            }
            set
            {
                _returnValue = value;
            }
        }

        /// <summary>
        /// Manual reset event handling for multithreading safe
        /// </summary>
        internal System.Threading.ManualResetEvent Event
        {
            get
            {
                return _event;
            }
            set
            {
                // Replacing the event also changes what AsyncWaitHandle returns, since both read
                // _event.
                _event = value;
            }
        }

        /// <summary>
        /// Exception which could be thrown from callback function.
        /// </summary>
        internal Exception ThrownException
        {
            get
            {
                return thrownException;
            }
            set
            {
                thrownException = value;
            }
        }

        /// <summary>
        /// Set the event to completed.
        /// </summary>
        internal void Completed()
        {
            // Sets only the flag. The wait handle is signaled separately, through Event.
            _isCompleted = true;
        }
    }
}
