/*
 * Hosts an OpenGL drawing surface inside the toolkit by wrapping a native GL control from
 * UIFactory. The native side reports input, focus, paint and GL lifecycle notifications to a
 * private Callback, which forwards each one to the matching protected handler on GLControl. The GL
 * lifecycle handlers surface as the CreateGLContext, DestroyGLContext, ResizeGL and PaintGL
 * events. Most forwards run while holding the lock from GetContextLock, the same lock client code
 * can take, and the constructor attaches the callback before InitializeControl runs.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class GLControl : Control
    {
        #region Private Members
        /// <summary>
        /// Implements the GL callback interface directly instead of deriving from ControlCallback,
        /// so every native notification is routed by hand here.
        /// </summary>
        private class Callback : IGLControlCallback
        {
            GLControl _control;
            internal Callback(GLControl control)
            {
                _control = control;
            }
            public void OnGotFocus(EventArgs args)
            {
                // The using block disposes the lock object even if the handler throws, so the lock
                // is released on every exit path; the forwards below repeat this pattern.
                using( _control.GetContextLock() )
                {
                    _control.OnGotFocus(args);
                }
            }

            public void OnLostFocus(EventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnLostFocus(args);
                }
            }

            public void OnVisibleChanged(EventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnVisibilityChanged(args);
                }
            }
            
            public void OnMouseMove(MouseEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnMouseMove(args);
                }
            }

            public void OnMouseDown(MouseEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnMouseDown(args);
                }
            }

            public void OnMouseUp(MouseEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnMouseUp(args);
                }
            }

            public void OnMouseWheel(MouseEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnMouseWheel(args);
                }
            }

            public void OnMouseDoubleClick(MouseEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnMouseDoubleClick(args);
                }
            }

            public void OnMouseEnter(EventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnMouseEnter(args);
                }
            }

            public void OnMouseLeave(EventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnMouseLeave(args);
                }
            }

            public void OnKeyDown(KeyEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnKeyDown(args);
                }
            }
            
            public void OnKeyPress(KeyPressEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnKeyPress(args);
                }
            }

            public void OnKeyUp(KeyEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnKeyUp(args);
                }
            }

            /// <summary>
            /// Size, location and parent changes are forwarded without taking the context lock,
            /// unlike the input and focus events.
            /// </summary>
            public void OnSizeChanged(SizeChangedEventArgs args)
            {
                _control.OnSizeChanged(args);
            }
            
            public void OnLocationChanged(LocationChangedEventArgs args)
            {
                _control.OnLocationChanged(args);
            }

            public void OnFontChanged(EventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnFontChanged(args);
                }
            }

            public void OnParentChanged(EventArgs args)
            {
                _control.OnParentChanged(args);
            }

            /// <summary>
            /// Native drag arguments are wrapped in the toolkit's DragEventArgs before reaching the
            /// handler; move and drop are wrapped the same way.
            /// </summary>
            public void OnDragEnter(Interfaces.DragEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnDragEnter(new Melmedex.UI.Toolkit.DragEventArgs(args));
                }
            }

            public void OnDragMove(Interfaces.DragEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnDragMove(new Melmedex.UI.Toolkit.DragEventArgs(args));
                }
            }

            public void OnDragLeave(EventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnDragLeave(args);
                }
            }

            public void OnDragDrop(Interfaces.DragEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnDragDrop(new Melmedex.UI.Toolkit.DragEventArgs(args));
                }
            }

            /// <summary>
            /// Native tool tip requests reach the control as OnBeforeToolTip.
            /// </summary>
            public void OnToolTip(ToolTipEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnBeforeToolTip(args);
                }
            }

            public void OnWhatsThis(WhatsThisEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnWhatsThis(args);
                }
            }

            public void OnWhatsThisLinkClicked(WhatsThisLinkClickedEventArgs args)
            {
                using(_control.GetContextLock())
                {
                    _control.OnWhatsThisLinkClicked(args);
                }
            }

            /// <summary>
            /// Paint wraps the native arguments in a Drawing.PaintEventArgs and, like the GL
            /// callbacks below, runs without the context lock.
            /// </summary>
            public void OnPaint(Interfaces.PaintEventArgs args)
            {
                _control.OnPaint(new Drawing.PaintEventArgs(args));
            }

            /// <summary>
            /// Child add and remove notifications are accepted and ignored.
            /// </summary>
            public void OnControlAdded(Interfaces.ControlEventArgs args)
            {
            }

            public void OnControlRemoved(Interfaces.ControlEventArgs args)
            {
            }


            public void OnCreateGLContext()
            {
                _control.OnCreateGLContext();
            }

            public void OnDestroyGLContext()
            {
                _control.OnDestroyGLContext();
            }

            /// <summary>
            /// The native size becomes SizeChangedEventArgs carrying its width and height, so a 640
            /// by 480 surface arrives as width 640 and height 480.
            /// </summary>
            public void OnResizeGL(Drawing.Size size)
            {
                _control.OnResizeGL(new SizeChangedEventArgs(size.Width, size.Height));
            }

            public void OnPaintGL()
            {
                _control.OnPaintGL();
            }
        }

        /// <summary>
        /// Native GL control: the target of every delegated call and the object returned as
        /// InternalControl.
        /// </summary>
        private IGLControl _win;
        #endregion Private Members

        /// <summary>
        /// Creates the native control with the requested pixel format and attaches the callback
        /// before initializing the base control.
        /// </summary>
        public GLControl(GLFormat format)
        {
            _win = UIFactory.newGLControl(format);
            _win.SetCallbackObject(new Callback(this));
            InitializeControl();
        }

        /// <summary>
        /// Uses the format returned by GLFormat.DefaultFormat.
        /// </summary>
        public GLControl()
            : this( GLFormat.DefaultFormat() )
        {
        }

        /// <summary>
        /// Disposes only the native control.
        /// </summary>
        public override void Dispose()
        {
            _win.Dispose();
        }
        
        /// <summary>
        /// Read-only; the format is fixed when the native control is created.
        /// </summary>
        public GLFormat Format
        {
            get { return _win.Format; }
        }

        #region Events

        /// <summary>
        /// Raised from the callback's GL lifecycle notifications; each raise checks for
        /// subscribers, so with none attached it does nothing.
        /// </summary>
        public event EventDelegate CreateGLContext;
        public event EventDelegate DestroyGLContext;
        public event SizeChangedEventDelegate ResizeGL;
        public event EventDelegate PaintGL;

        /// <summary>
        /// A fresh EventArgs is created on each raise; an override that does not call this base
        /// method stops the event from firing.
        /// </summary>
        protected virtual void OnCreateGLContext()
        {
            if( CreateGLContext != null )
            {
                CreateGLContext(this, new EventArgs());
            }
        }

        protected virtual void OnDestroyGLContext()
        {
            if( DestroyGLContext != null )
            {
                DestroyGLContext(this, new EventArgs());
            }
        }

        /// <summary>
        /// Receives the size already converted by the callback and hands the same args object to
        /// subscribers.
        /// </summary>
        protected virtual void OnResizeGL(SizeChangedEventArgs args)
        {
            if( ResizeGL != null )
            {
                ResizeGL(this, args);
            }
        }

        protected virtual void OnPaintGL()
        {
            if( PaintGL != null )
            {
                PaintGL(this, new EventArgs());
            }
        }
        #endregion Events

        #region Function
        /// <summary>
        /// Delegates the GL refresh request to the native control.
        /// </summary>
        public void UpdateGL()
        {
            _win.UpdateGL();
        }

        /// <summary>
        /// Returns the same lock the callback takes around most forwards; dispose it, typically
        /// with using, to release it.
        /// </summary>
        public IDisposable GetContextLock()
        {
            return _win.GetContextLock();
        }

        #endregion Function

        /// <summary>
        /// Exposes the native GL control as this control's internal counterpart.
        /// </summary>
        internal override IControl InternalControl
        {
            get { return _win; }
        }
    } // class GLControl
} // namespace Melmedex.UI.Toolkit
