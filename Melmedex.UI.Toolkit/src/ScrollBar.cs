using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// A control widget that provides a vertical or horizontal scroll bar.
    /// </summary>
    public abstract class ScrollBar : Control
    {
        /// <summary>
        /// Base class for all communications between ScrollBar widget,
        /// and an instance of a class, inherited from ScrollBar class.
        /// </summary>
        protected class Callback : ControlCallback, IScrollBarCallback
        {
            private ScrollBar _callback;

            internal Callback(ScrollBar callback)
                : base(callback)
            {
                _callback = callback;
            }

            /// <summary>
            /// Callback relays peer notifications to the owning bar's virtual handlers, so
            /// overrides in subclasses see them.
            /// </summary>
            public void OnValueChanged(ScrollBarValueChangedEventArgs args)
            {
                _callback.OnValueChanged(args);
            }

            public void OnScroll(ScrollBarScrollEventArgs args)
            {
                _callback.OnScroll(args);
            }
        }

        protected IScrollBar _scrollBar;

        /// <summary>
        /// Frees resources of the object.
        /// </summary>
        public override void Dispose()
        {
            // Only the peer is released; base.Dispose is not called here.
            _scrollBar.Dispose();
        }

        /// <summary>
        /// The current value of the scroll bar.
        /// </summary>
        public int Value
        {
            get
            {
                return _scrollBar.Value;
            }
            set
            {
                _scrollBar.Value = value;
            }
        }

        /// <summary>
        /// The minimual value of the scroll bar.
        /// </summary>
        public int Minimum
        {
            get
            {
                return _scrollBar.Minimum;
            }
            set
            {
                _scrollBar.Minimum = value;
            }
        }

        /// <summary>
        /// The maximal value of the scroll bar.
        /// </summary>
        public int Maximum
        {
            get
            {
                return _scrollBar.Maximum;
            }
            set
            {
                _scrollBar.Maximum = value;
            }
        }

        /// <summary>
        /// The change when arrow buttons are pressed.
        /// </summary>
        public int SmallChange
        {
            get
            {
                return _scrollBar.SmallChange;
            }
            set
            {
                _scrollBar.SmallChange = value;
            }
        }

        /// <summary>
        /// The change when PageUp/PageDown buttons are pressed.
        /// </summary>
        public int LargeChange
        {
            get
            {
                return _scrollBar.LargeChange;
            }
            set
            {
                _scrollBar.LargeChange = value;
            }
        }

        /// <summary>
        /// The value of the scroll bar has been changed.
        /// </summary>
        public event ScrollBarValueChangedEventDelegate ValueChanged;

        /// <summary>
        /// User clicked a scroll bar to change its value
        /// </summary>
        public event ScrollBarScrollEventDelegate Scroll;

        /// <summary>
        /// The interface peer of the object.
        /// </summary>
        internal override IControl InternalControl
        {
            get
            {
                return _scrollBar;
            }
        }

        /// <summary>
        /// This method is invoked when the value of the scroll bar
        /// has been changed.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnValueChanged(ScrollBarValueChangedEventArgs args)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, args);
            }
        }

        /// <summary>
        /// This method is invoked when the scroll bar has been clicked
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected virtual void OnScroll(ScrollBarScrollEventArgs args)
        {
            if (Scroll != null)
            {
                Scroll(this, args);
            }
        }

    }
}
