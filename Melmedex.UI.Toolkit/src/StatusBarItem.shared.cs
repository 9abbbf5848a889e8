#region Using Directives

using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// An Abstract Class that represents StatusBar items.
    /// This is the base class for StatusBarButton and StatusBarLabel and StatusBarControlHost.
    /// </summary>
    [Published]
    public abstract partial class StatusBarItem : IDisposable
    {
        private Object _tag;

        /// <summary>
        /// Gets or sets the Tag.
        /// </summary>
        public Object Tag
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

        /// <summary>
        /// Gets or sets the statusbar parent.
        /// </summary>
        [Published]
        public StatusBar Parent
        {
            get
            {
                // The wrapper is reached through the Tag back-reference of the toolkit parent.
                IStatusBar parent = InternalStatusBarItem.Parent;
                if (parent == null) return null;
                return parent.Tag as StatusBar;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        [Published]
        public virtual void Dispose()
        {
            // Disposes the underlying toolkit item; the wrapper keeps no other resources.
            InternalStatusBarItem.Dispose();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        /// <value><c>true</c> if this instance is disposed; otherwise, <c>false</c>.</value>
        [Published]
        public bool IsDisposed
        {
            get
            {
                return InternalStatusBarItem.IsDisposed;
            }
        }

        internal abstract IStatusBarItem InternalStatusBarItem { get; }

    }
}
