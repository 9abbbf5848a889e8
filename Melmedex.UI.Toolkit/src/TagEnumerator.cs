#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.Interfaces;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Enumerator class used in converting the ITools into the proper Tookit.
    /// </summary>
    /// <typeparam name="TOOLKIT">The type of Toolkit.</typeparam>
    internal class TagEnumerator<TOOLKIT> : IEnumerator<TOOLKIT>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enumerator">The IEnumerator used to iterate.</param>
        internal TagEnumerator(IEnumerator enumerator)
        {
            _enumerator = enumerator;
        }

        #region IEnumerator<TOOLKIT> Members

        /// <summary>
        /// Returns the current TOOLKIT object in the collection being enumerated.
        /// </summary>
        public TOOLKIT Current
        {
            get { return _current; }
        }

        /// <summary>
        /// Disposes the member variables that this enumerator holds a reference to.
        /// </summary>
        public void Dispose()
        {
            // After Dispose, calling MoveNext or Reset throws NullReferenceException, because the
            // inner enumerator is gone.
            _enumerator = null;
            _current = default(TOOLKIT);
        }

        #endregion

        #region IEnumerator Members

        /// <summary>
        /// Returns the current TOOLKIT object in the collection being enumerated.
        /// </summary>
        object IEnumerator.Current
        {
            get
            {
                return _current;
            }
        }

        /// <summary>
        /// Moves the enumerator to the next element of the collection being enumerated.
        /// </summary>
        /// <returns>True, if moving to the next item is possible, False, if moving to 
        /// the next item is not possible.</returns>
        public bool MoveNext()
        {
            if (_enumerator.MoveNext())
            {
                // An item that is not an ITag throws InvalidCastException here. A null item throws
                // InvalidOperationException below.
                ITag tag = (ITag)_enumerator.Current;
                // Current is cleared before the checks, so a failed cast leaves it at default
                // rather than at the previous item.
                _current = default(TOOLKIT);
                if (tag == null)
                {
                    throw new InvalidOperationException("Type mismatch. Incorrect ITag Interface");
                }
                try
                {
                    // A null Tag casts cleanly only when TOOLKIT is a reference type. Any cast
                    // failure is rethrown as InvalidOperationException with the cause attached.
                    _current = (TOOLKIT)tag.Tag;
                }
                catch (Exception ee)
                {
                    throw new InvalidOperationException("Type mismatch. Could not cast Tag to Toolkit type.", ee);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the enumerator back to its very beginning.
        /// </summary>
        public void Reset()
        {
            // Current is cleared first, so it stays at default until the next MoveNext succeeds.
            _current = default(TOOLKIT);
            _enumerator.Reset();
        }

        #endregion

        #region private members

        private IEnumerator _enumerator;
        private TOOLKIT _current;

        #endregion
    }
}
