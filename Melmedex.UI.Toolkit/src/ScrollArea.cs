using System;

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;

using Sdk = Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{

    /// <summary>
    /// A container widget that provides a scrollable view of child widget.
    /// </summary>
    public class ScrollArea : Control
    {
        /// <summary>
        /// Forwards nothing beyond the base control callbacks; the scroll area raises no events of
        /// its own.
        /// </summary>
        private class Callback : ControlCallback, IScrollAreaCallback
        {
            private ScrollArea _callback;

            internal Callback(ScrollArea callback)
                : base(callback)
            {
                _callback = callback;
            }
        }

        private IScrollArea _scrollArea;

        /// <summary>
        /// Constructor for ScrollArea class.
        /// </summary>
        public ScrollArea()
        {

            // The peer must exist and have its callback set before InitializeControl, which
            // reaches it through InternalControl.
            _scrollArea = UIFactory.newScrollArea();

            _scrollArea.SetCallbackObject(new Callback(this));

            InitializeControl();
        }

        /// <summary>
        /// The vertical scroll bar policy.
        /// </summary>
        public ScrollBarPolicy VScrollPolicy
        {
            get
            {
                return _scrollArea.VScrollPolicy;
            }

            set
            {
                _scrollArea.VScrollPolicy = value;
            }
        }

        /// <summary>
        /// The horizontal scroll bar policy.
        /// </summary>
        public ScrollBarPolicy HScrollPolicy
        {
            get
            {
                return _scrollArea.HScrollPolicy;
            }

            set
            {
                _scrollArea.HScrollPolicy = value;
            }
        }

        /// <summary>
        /// The vertical SizePolicy policy.
        /// </summary>
        public StretchPolicy VStretchPolicy
        {
            get
            {
                return _scrollArea.VStretchPolicy;
            }

            set
            {
                _scrollArea.VStretchPolicy = value;
            }
        }

        /// <summary>
        /// Cumulative maximum vertical contraction.
        /// </summary>
        public int VMaximumCompression
        {
            get
            {
                return _scrollArea.VMaximumCompression;
            }

            set
            {
                _scrollArea.VMaximumCompression = value;
            }
        }


        /// <summary>
        /// Cumulative maximum vertical expansion.
        /// </summary>
        public int VMaximumStretch
        {
            get
            {
                return _scrollArea.VMaximumStretch;
            }

            set
            {
                _scrollArea.VMaximumStretch = value;
            }
        }

        /// <summary>
        /// The horizontal SizePolicy policy.
        /// </summary>
        public StretchPolicy HStretchPolicy
        {
            get
            {
                return _scrollArea.HStretchPolicy;
            }
            set
            {
                _scrollArea.HStretchPolicy = value;
            }
        }

        /// <summary>
        /// Cumulative maximum horizontal contraction.
        /// </summary>
        public int HMaximumCompression
        {
            get
            {
                return _scrollArea.HMaximumCompression;
            }
            set
            {
                _scrollArea.HMaximumCompression = value;
            }
        }

        /// <summary>
        /// Cumulative maximum horizontal expansion.
        /// </summary>
        public int HMaximumStretch
        {
            get
            {
                return _scrollArea.HMaximumStretch;
            }
            set
            {
                _scrollArea.HMaximumStretch = value;
            }
        }

        /// <summary>
        /// Type of the border.
        /// </summary>
        public BorderStyle BorderStyle
        {
            get
            {
                return _scrollArea.BorderStyle;
            }
            set
            {
                _scrollArea.BorderStyle = value;
            }
        }

        /// <summary>
        /// Sets the widget.
        /// </summary>
        /// <param name="ctrl">Control (or null) to set as the current widget.</param>
        public void SetControl(Control ctrl)
        {
            // A null argument clears the hosted widget; otherwise the control's peer is passed,
            // not the control itself.
            _scrollArea.SetControl(ctrl == null ? null : ctrl.InternalControl);
        }

        /// <summary>
        /// Frees resources of the object.
        /// </summary>
        public override void Dispose()
        {
            // Only the peer is released; base.Dispose is not called here.
            _scrollArea.Dispose();
        }

        /// <summary>
        /// The interface peer of the object.
        /// </summary>
        internal override IControl InternalControl
        {
            get
            {
                return _scrollArea;
            }
        }
    }
}
