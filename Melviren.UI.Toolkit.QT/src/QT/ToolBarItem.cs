/*
 * Base for everything a toolbar holds: it defines the native pointer and bounds contract, a free
 * Tag slot, and the Parent link that the toolbar sets on add and clears on removal. The finalizer
 * runs each subclass's Dispose(false) path.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public abstract class ToolBarItem : DisposableObject, IToolBarItem
    {
        ~ToolBarItem()
        {
            Dispose(false);
        }

        #region IToolBarItem Members

        public abstract Toolkit.Drawing.Rectangle Bounds
        {
            get;
        }

        internal abstract IntPtr InternalObject
        {
            get;
        }

        /// <summary>
        /// Gets/Sets the tag against this object.
        /// </summary>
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

        internal ToolBar Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // Compares references, so setting the same toolbar again does not call
                // OnParenChanged; the hook runs once per real change, including a change to null.
                if (value != Parent)
                {
                    _parent = value;
                    OnParenChanged();
                }
            }
        }
        #endregion

        #region Protected Helper Methods
        protected virtual void OnParenChanged() { }
        #endregion

        #region User Variable Storage
        private object _tag;
        private ToolBar _parent;
        #endregion
    }
}
