/*
 * Wraps a platform status bar item that UIFactory creates and that each member reads or writes
 * through _statusBarUserItem. Events run the other way. The platform item calls a Callback object,
 * which calls the protected virtual On* methods, which raise the public events. The constructor
 * must create the platform item before it registers the callback and sets Tag, because the
 * callback and Tag both live on that object. Font is the only property that keeps its own state: a
 * cached wrapper that Dispose clears.
 */
#region Using Directives

using System;
using Melmedex.UI.Toolkit.Interfaces;
using SdkAttribute = Melmedex.Utilities.Sdk.PublishedAttribute;

#endregion

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Derived classes supply content and behaviour, usually by overriding the On* methods. The
    /// [Sdk] marker resolves through the SdkAttribute alias to PublishedAttribute.
    /// </summary>
    [Sdk]
    abstract public class StatusBarUserItem : StatusBarItem
    {
        #region Events

        /// <summary>
        /// Each of these events is raised only from its matching On* method, which the platform
        /// item reaches through the callback.
        /// </summary>
        [Sdk] public event EventDelegate                MouseEnter;
        [Sdk] public event EventDelegate                MouseLeave;
        [Sdk] public event MouseEventDelegate           MouseDown;
        [Sdk] public event MouseEventDelegate           MouseUp;
        [Sdk] public event MouseEventDelegate           MouseMove;
        [Sdk] public event EventDelegate                DoubleClick;
        /// <summary>
        /// The handlers receive a Drawing.PaintEventArgs wrapper, built from the platform's paint
        /// arguments in StatusBarUserItemCallback.OnPaint.
        /// </summary>
        public event Drawing.PaintEventDelegate Paint;

        #endregion


        #region Constructors

        /// <summary>
        /// The order matters: the platform item must exist before SetCallbackObject and Tag can be
        /// applied to it.
        /// </summary>
        [Sdk] public StatusBarUserItem()
        {
            _statusBarUserItem = UIFactory.newStatusBarUserItem();
            // The callback keeps a reference to this instance, so every platform notification ends
            // in this object's On* methods.
            _statusBarUserItem.SetCallbackObject(new Callback(this));

            // Set our reference so that the derived toolkit can be found upon
            // publishing an event in base toolkit.
            _statusBarUserItem.Tag = this;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// The new modifier hides the StatusBarItem member. A caller that holds a StatusBarItem
        /// reference gets the base version, not this forwarding one.
        /// </summary>
        [Sdk] public new int Width
        {
            get
            {
                return _statusBarUserItem.Width;
            }
            set
            {
                _statusBarUserItem.Width = (value);
            }
        }

        [Sdk] public new int Height
        {
            get
            {
                return _statusBarUserItem.Height;
            }
            set
            {
                _statusBarUserItem.Height = (value);
            }
        }

        [Sdk] public new Drawing.Size Size
        {
            get
            {
                return _statusBarUserItem.Size;
            }
            set
            {
                _statusBarUserItem.Size = value;
            }
        }

        /// <summary>
        /// The getter builds a wrapper around the platform font on first access and then returns
        /// the cached wrapper. The setter pushes the inner object to the platform and stores the
        /// value, so a later get returns that same instance. _font is refreshed only here and is
        /// cleared by Dispose.
        /// </summary>
        [Sdk] public new Drawing.Font Font
        {
            get
            {
                // Only convert if we are null
                if (_font == null)
                {
                    // Conversion from toolkit font type
                    _font = new Drawing.Font(_statusBarUserItem.Font);
                }
                return _font;
            }
            set
            {
                _statusBarUserItem.Font = value.InternalObject;
                _font = value;
            }
        }

        [Sdk] public new Utilities.Color BackColor
        {
            get
            {
                return _statusBarUserItem.BackColor;
            }
            set
            {
                _statusBarUserItem.BackColor = value;
            }
        }

        [Sdk] public new Utilities.Color ForeColor
        {
            get
            {
                return _statusBarUserItem.ForeColor;
            }
            set
            {
                _statusBarUserItem.ForeColor = value;
            }
        }

        /// <summary>
        /// The setter compares against the current platform value and writes only on a change. For
        /// example, with Spring already true, setting true does nothing.
        /// </summary>
        public bool Spring
        {
            get
            {
                return _statusBarUserItem.Spring;
            }
            set
            {
                // Only set the property to the new value if we need to
                if(value != this.Spring)
                {
                    _statusBarUserItem.Spring = value;
                }
            }
        }

        /// <summary>
        /// After base disposal the cached font is dropped, so a later Font get would rebuild a
        /// wrapper from the platform font.
        /// </summary>
        [Sdk] public override void Dispose()
        {
            base.Dispose();
            _font = null;
        }

        [Sdk] public new void Invalidate()
        {
            _statusBarUserItem.Invalidate();
        }

        #endregion


        #region Protected Methods

        /// <summary>
        /// If no handler is subscribed, the null check makes raising a no-op. Overrides should call
        /// the base method if subscribers must still be notified.
        /// </summary>
        [Sdk] protected virtual void OnMouseEnter(EventArgs args)
        {
            if (MouseEnter != null) MouseEnter(this, args);
        }

        [Sdk] protected virtual void OnMouseLeave(EventArgs args)
        {
            if (MouseLeave != null) MouseLeave(this, args);
        }

        [Sdk] protected virtual void OnMouseDown(MouseEventArgs args)
        {
            if (MouseDown != null) MouseDown(this, args);
        }

        /// <summary>
        /// This raises MouseUp when the button is released, separate from MouseDown on press.
        /// </summary>
        [Sdk] protected virtual void OnMouseUp(MouseEventArgs args)
        {
            if (MouseUp != null) MouseUp(this, args);
        }

        [Sdk] protected virtual void OnMouseMove(MouseEventArgs args)
        {
            if (MouseMove != null) MouseMove(this, args);
        }

        [Sdk] protected virtual void OnDoubleClick(EventArgs args)
        {
            if (DoubleClick != null) DoubleClick(this, args);
        }

        /// <summary>
        /// The wrapper argument was created by the callback for this one paint.
        /// </summary>
        [Sdk] protected virtual void OnPaint(Drawing.PaintEventArgs args)
        {
            if (Paint != null) Paint(this, args);
        }

        #endregion


        #region Internal Methods

        /// <summary>
        /// This lets StatusBarItem code reach the platform item, typed as the base IStatusBarItem.
        /// </summary>
        internal override Interfaces.IStatusBarItem InternalStatusBarItem
        {
            get
            {
                return _statusBarUserItem;
            }
        }

        #endregion


        #region Private Classes
        /// <summary>
        /// All forwarding is inherited from StatusBarUserItemCallback. This subclass only supplies
        /// the owner reference through the base constructor.
        /// </summary>
        private class Callback : StatusBarUserItemCallback, IStatusBarUserItemCallback
        {
            StatusBarUserItem _callback;

            internal Callback(StatusBarUserItem callback)
                : base(callback)
            {
                _callback = callback;
            }
        }

        /// <summary>
        /// Because this class is nested, it can call the owner's protected On* methods, so each
        /// interface method forwards straight to them.
        /// </summary>
        abstract protected class StatusBarUserItemCallback : IStatusBarUserItemCallback
        {
            StatusBarUserItem _callback = null;

            internal StatusBarUserItemCallback(StatusBarUserItem callback)
            {
                _callback = callback;
            }

            public void OnMouseEnter(EventArgs args)
            {
                _callback.OnMouseEnter(args);
            }
            public void OnMouseLeave(EventArgs args)
            {
                _callback.OnMouseLeave(args);
            }
            public void OnMouseDown(MouseEventArgs args)
            {
                _callback.OnMouseDown(args);
            }
            public void OnMouseUp(MouseEventArgs args)
            {
                _callback.OnMouseUp(args);
            }
            public void OnMouseMove(MouseEventArgs args)
            {
                _callback.OnMouseMove(args);
            }
            public void OnDoubleClick(EventArgs args)
            {
                _callback.OnDoubleClick(args);
            }
            /// <summary>
            /// Only paint needs conversion. Each call wraps the platform arguments in a new
            /// Drawing.PaintEventArgs, while the other methods pass their arguments through
            /// unchanged.
            /// </summary>
            public void OnPaint(Interfaces.PaintEventArgs args)
            {
                _callback.OnPaint(new Drawing.PaintEventArgs(args));
            }
        }

        #endregion


        #region Members

        /// <summary>
        /// This is the cached font wrapper. It is null until the first Font get or set, and null
        /// again after Dispose.
        /// </summary>
        private Drawing.Font _font;
        /// <summary>
        /// This field is protected so derived items can reach the platform item directly.
        /// </summary>
        protected Interfaces.IStatusBarUserItem _statusBarUserItem;

        #endregion
    }
}
