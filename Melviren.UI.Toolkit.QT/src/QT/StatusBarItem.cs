/*
 * Common base for the status-bar item wrappers: it holds the parent status bar and a tag, declares
 * the native handle each subclass must expose, and ties finalization to the Dispose(false) path.
 */
using System;

using Melmedex.UI.Toolkit.Interfaces;
using QTC = Melmedex.UI.Toolkit.QTC;

namespace Melmedex.UI.Toolkit.QT
{
    // base class for common implementation
    public abstract class StatusBarItem : DisposableObject, IStatusBarItem
    {
        #region Protected member variables

        protected nint _pStatusBarItem;

        #endregion

        protected StatusBarItem()
        {
        }

        // destructor
        ~StatusBarItem()
        {
            // Finalization passes false, so overrides that test explicitCall skip their
            // managed-only work.
            Dispose(false);
        }

        #region Abstract/protected methods and/or properties

        internal abstract nint InternalObject { get; }

        #endregion

        #region ITag - public properties

        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        #endregion

        #region IStatusBarItem - public properties

        public IStatusBar Parent
        {
            get { return _parent; }
        }

        #endregion

        #region Private member variables

        object _tag;
        StatusBar _parent;

        #endregion

        #region Internal methods

        /// <summary>
        /// Internal, so only code in this assembly can change Parent.
        /// </summary>
        internal void InternalSetParent(StatusBar parent)
        {
            _parent = parent;
        }

        #endregion
    }
}
