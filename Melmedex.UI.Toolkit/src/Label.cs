/*
 * Wraps a native label created by UIFactory, passing text, image, icon, alignment, border style
 * and preferred height straight through to it. Image and Icon are read back through the native
 * object's Tag, cast to the wrapper type. A native image or icon whose Tag is not that type reads
 * as null.
 */
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [Published]
    public class Label : Control
    {
        private readonly ILabel _label;

        [Published]
        public Label()
        {
            _label = UIFactory.newLabel();
            _label.SetCallbackObject(new Callback(this));
            InitializeControl();
        }

        [Published]
        public Label(string text)
            : this()
        {
            // The chained parameterless constructor has already created the native label and
            // registered its callback, so this assignment reaches a live object.
            Text = text;
        }

        [Published]
        public string Text
        {
            get
            {
                return _label.Text;
            }
            set
            {
                _label.Text = value;
            }
        }

        [Published]
        public Image Image
        {
            get
            {
                return _label.Image == null ? null : _label.Image.Tag as Image;
            }
            set
            {
                _label.Image = value.InternalImage;
            }
        }

        [Published]
        public Drawing.Icon Icon
        {
            get
            {
                return _label.Icon == null ? null : _label.Icon.Tag as Melmedex.UI.Toolkit.Drawing.Icon;
            }
            set
            {
                _label.Icon = value.InternalObject;
            }
        }

        [Published]
        public Alignment Alignment
        {
            get
            {
                return _label.Alignment;
            }
            set
            {
                _label.Alignment = value;
            }
        }

        [Published]
        public BorderStyle BorderStyle
        {
            get
            {
                return _label.BorderStyle;
            }
            set
            {
                _label.BorderStyle = value;
            }
        }

        /// <summary>
        /// Kept for older callers; it returns exactly what GetPreferredHeightForWidth gives for the
        /// same width.
        /// </summary>
        [System.Obsolete("Please use the overriden GetPreferredHeightForWidth instead.")]
        public int GetPreferredHeight(int width)
        {
            return GetPreferredHeightForWidth(width);
        }

        [Published]
        public override int GetPreferredHeightForWidth(int width)
        {
            return _label.GetPreferredHeight(width);
        }

        [Published]
        public override void Dispose()
        {
            _label.Dispose();
        }

        internal override IControl InternalControl
        {
            get
            {
                return _label;
            }
        }

        /// <summary>
        /// Supplies the base ControlCallback to the native label and adds no label-specific
        /// handlers.
        /// </summary>
        private class Callback : ControlCallback, ILabelCallback
        {
            private Label _callback;

            internal Callback(Label callback)
                : base(callback)
            {
                _callback = callback;
            }
        }
    }
}
