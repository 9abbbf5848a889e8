#region Using Directives

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.UI.Toolkit
{
    public abstract partial class SplitContainer : Control
    {
        /// <summary>
        /// The split container
        /// </summary>
        protected ISplitContainer _splitContainer;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplitContainer"></see> class.
        /// </summary>
        public SplitContainer()
        {
            
        }

        /// <summary>
        /// Forwards the callbacks of the split container.
        /// </summary>
        protected class Callback : Control.ControlCallback, ISplitContainerCallback
        {
            /// <summary>
            /// Back-reference to the owning wrapper, so the toolkit callbacks can be raised as
            /// events on the public object.
            /// </summary>
            private SplitContainer _callback;

            internal Callback(SplitContainer callback) : base(callback)
            {
                _callback = callback;
            }

            /// <summary>
            /// Called when [splitter moving].
            /// </summary>
            /// <param name="args">The <see cref="SplitContainerSplitterMovingEventArgs"/> instance containing the event data.</param>
            public void OnSplitterMoving(SplitContainerSplitterMovingEventArgs args)
            {
                // Routes the toolkit's splitter notification through the virtual handler, so
                // subclasses that override OnSplitterMoving see it before subscribers do.
                _callback.OnSplitterMoving(args);
            }
        }

        /// <summary>
        /// Gets or sets the SplitPercent.
        /// </summary>
        public float SplitPercent
        {
            // Every property forwards to _splitContainer, which this class does not create; a
            // derived class must assign it before any member is used.
            get
            {
                return _splitContainer.SplitPercent;
            }
            set
            {
                _splitContainer.SplitPercent = value;
            }
        }

        /// <summary>
        /// Gets or sets the BorderStyle.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                return _splitContainer.BorderStyle;
            }
            set
            {
                _splitContainer.BorderStyle = value;
            }
        }

        /// <summary>
        /// Gets or sets the Panel1Collapse.
        /// </summary>
        public bool Panel1Collapsed
        {
            get
            {
                return _splitContainer.Panel1Collapsed;
            }
            set
            {
                _splitContainer.Panel1Collapsed = value;
            }
        }

        /// <summary>
        /// Gets or sets the Panel2Collapse.
        /// </summary>
        public bool Panel2Collapsed
        {
            get
            {
                return _splitContainer.Panel2Collapsed;
            }
            set
            {
                _splitContainer.Panel2Collapsed = value;
            }
        }

        /// <summary>
        /// Sets the panel1.
        /// </summary>
        /// <param name="ctrl">The CTRL.</param>
        /// <param name="panelFixed">if set to <c>true</c> [panel fixed].</param>
        public void SetPanel1(Control ctrl, bool panelFixed)
        {
            // Hands over the wrapped toolkit control rather than the wrapper, so ctrl must not be
            // null and must expose an InternalControl.
            _splitContainer.SetPanel1(ctrl.InternalControl, panelFixed);
        }

        /// <summary>
        /// Sets the panel2.
        /// </summary>
        /// <param name="ctrl">The CTRL.</param>
        /// <param name="panelFixed">if set to <c>true</c> [panel fixed].</param>
        public void SetPanel2(Control ctrl, bool panelFixed)
        {
            _splitContainer.SetPanel2(ctrl.InternalControl, panelFixed);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // Disposes only the toolkit container; controls placed in the panels are handled by
            // the toolkit itself.
            _splitContainer.Dispose();
        }

        internal override IControl InternalControl { get { return _splitContainer; } }

        /// <summary>
        /// Occurs when splitter moving.
        /// </summary>
        public event SplitContainerSplitterMovingEventDelegate SplitterMoving;

        /// <summary>
        /// Called when [splitter moving].
        /// </summary>
        /// <param name="args">The <see cref="SplitContainerSplitterMovingEventArgs"/> instance containing the event data.</param>
        protected virtual void OnSplitterMoving(SplitContainerSplitterMovingEventArgs args)
        {
            // Testing for null avoids a NullReferenceException when nobody has subscribed.
            if (SplitterMoving != null)
            {
                SplitterMoving(this, args);
            }
        }

    }
}
