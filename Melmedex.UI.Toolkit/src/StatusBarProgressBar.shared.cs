#region Using Directives

using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

#endregion

namespace Melmedex.UI.Toolkit
{
    [Published]
    public partial class StatusBarProgressBar : StatusBarItem
    {
        private IStatusBarProgressBar _statusBarProgressBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarProgressBar"></see> class.
        /// </summary>
        [Published]
        public StatusBarProgressBar()
        {
            // Tag points back to this wrapper so the collection can map the toolkit item back to
            // it.
            _statusBarProgressBar = UIFactory.newStatusBarProgressBar();
            _statusBarProgressBar.Tag = this;
        }

        /// <summary>
        /// Gets or sets the Minimum value.
        /// </summary>
        [Published]
        public int Minimum
        {
            get
            {
                return _statusBarProgressBar.Minimum;
            }
            set
            {
                // Bounds checks and any clamping of Minimum, Maximum and Value are left to the
                // toolkit progress bar.
                _statusBarProgressBar.Minimum = value;
            }
        }

        /// <summary>
        /// Gets or sets the Maximum value.
        /// </summary>
        [Published]
        public int Maximum
        {
            get
            {
                return _statusBarProgressBar.Maximum;
            }
            set
            {
                _statusBarProgressBar.Maximum = value;
            }
        }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        [Published]
        public int Value
        {

            get
            {
                return _statusBarProgressBar.Value;
            }
            set
            {
                _statusBarProgressBar.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        [Published]
        public int Width
        {
            get
            {
                return _statusBarProgressBar.Width;
            }
            set
            {
                _statusBarProgressBar.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        [Published]
        public int Height
        {
            get
            {
                return _statusBarProgressBar.Height;
            }
            set
            {
                _statusBarProgressBar.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the Size.
        /// </summary>
        [Published]
        public Size Size
        {
            get
            {
                return _statusBarProgressBar.Size;
            }
            set
            {
                _statusBarProgressBar.Size = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [visible].
        /// </summary>
        [Published]
        public bool Visible
        {
            get
            {
                return _statusBarProgressBar.Visible;
            }
            set
            {
                _statusBarProgressBar.Visible = value;
            }
        }

        internal override IStatusBarItem InternalStatusBarItem { get { return _statusBarProgressBar; } } 
    }
}
