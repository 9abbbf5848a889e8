/*
 * Holds the return value of a function call that completed without throwing, so ThrewException is
 * always false and reading Exception throws InvalidOperationException; callers check
 * ThrewException before choosing which member to read.
 */
using System;

namespace Melmedex.Utilities.Cache
{
    internal class ValidResult<T> : IFunctionCallResult<T>
    {
        public ValidResult(T result)
        {
            Result = result;
        }

        public bool ThrewException
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        public T Result { get; private set; }

        public Exception Exception
        {
            get
            {
                throw new InvalidOperationException("attempting to get exception from function call that did not throw an exception");
            }
        }
    }
}
