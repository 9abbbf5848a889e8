#region Using Directives

using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;
using Melmedex.Utilities;

#endregion

namespace Melmedex.UI.Toolkit
{
    [Published]
    public partial class StatusBarButton : StatusBarItem
    {
        /// <summary>
        /// Basic color of the button, when there is no error pending. If alert is set to true, then the orginial color is set to Orange.
        /// </summary>
        [Published]
        public static readonly Color BasicColor = Utilities.Palette.LightGray;

        /// <summary>
        /// Color of the button, when an error is pending. An alert color could be Orange.
        /// </summary>
        [Published]
        public static readonly Color AlertColor = Utilities.Palette.Orange;

        private IStatusBarButton _statusBarButton;

        /// <summary>
        /// Occurs when Click.
        /// </summary>
        [Published]
        public event EventDelegate Click;

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarButton"></see> class.
        /// </summary>
        [Published]
        public StatusBarButton(string text)
        {
            // The toolkit button's Tag points back to this wrapper, which lets collections and
            // enumerators map toolkit items back to StatusBarItem.
            _statusBarButton = UIFactory.newStatusBarButton();
            _statusBarButton.Click += _statusBarButton_Click;

            _statusBarButton.Tag = this;
            _statusBarButton.Text = text;

            // Records the backdrop the toolkit chose before BasicColor replaces it;
            // StopBlinkOnClick falls back to this value if no blink ever ran.
            _orgColor = this.BackColor;
            this.BackColor = BasicColor;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StatusBarButton"></see> class.
        /// </summary>
        [Published]
        public StatusBarButton()
        {
            _statusBarButton = UIFactory.newStatusBarButton();
            _statusBarButton.Click += _statusBarButton_Click;

            _statusBarButton.Tag = this;
            _orgColor = this.BackColor;
            this.BackColor = BasicColor;
        }

        private void _statusBarButton_Click(object sender, System.EventArgs e)
        {
            if (Click != null)
            {
                // Re-raised with this wrapper as the sender, so handlers never see the toolkit
                // button.
                Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets or sets Checked state of the button..
        /// </summary>
        [Published]
        public bool IsChecked
        {
            get
            {
                return _statusBarButton.Checked;
            }
            set
            {
                _statusBarButton.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets the CheckState
        /// </summary>
        [Published]
        public CheckState CheckState
        {
            get
            {
                return _statusBarButton.CheckState;
            }
            set
            {
                _statusBarButton.CheckState = value;
            }
        }

        /// <summary>
        /// Gets or sets the Text.
        /// </summary>
        [Published]
        public string Text
        {
            get { return _statusBarButton.Text; }
            set { _statusBarButton.Text = value; }
        }

        /// <summary>
        /// Gets or sets the Enabled state.
        /// </summary>
        [Published]
        public bool Enabled
        {
            get { return _statusBarButton.Enabled; }
            set { _statusBarButton.Enabled = value; }
        }

        /// <summary>
        /// Gets or sets the Visible state.
        /// </summary>
        [Published]
        public bool Visible
        {
            get { return _statusBarButton.Visible; }
            set { _statusBarButton.Visible = value; }
        }

        /// <summary>
        /// Gets or sets the Font.
        /// </summary>
        [Published]
        public Font Font
        {
            // A new Font wrapper is returned on each read; two reads give different objects over
            // the same toolkit font.
            get { return new Font(_statusBarButton.Font); }
            set { _statusBarButton.Font = value.InternalObject; }
        }

        /// <summary>
        /// Gets or sets the BackColor.
        /// </summary>
        [Published]
        public Color BackColor
        {
            get { return _statusBarButton.BackColor; }
            set { _statusBarButton.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the ForeColor.
        /// </summary>
        [Published]
        public Color ForeColor
        {
            get { return _statusBarButton.ForeColor; }
            set { _statusBarButton.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        [Published]
        public int Width
        {
            get
            {
                return _statusBarButton.Width;
            }
            set
            {
                _statusBarButton.Width = value;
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
                return _statusBarButton.Height;
            }
            set
            {
                _statusBarButton.Height = value;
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
                return _statusBarButton.Size;
            }
            set
            {
                _statusBarButton.Size = value;
            }
        }

        /// <summary>
        /// Gets or sets the Image.
        /// </summary>
        [Published]
        public Image Image
        {
            // The wrapper image is recovered from the toolkit image's Tag; null is returned when
            // no image is set.
            get { return _statusBarButton.Image == null ? null : _statusBarButton.Image.Tag as Image; }
            set { _statusBarButton.Image = value == null ? null : value.InternalImage; }
        }

        /// <summary>
        /// Alters the color of the button background.
        /// </summary>
        /// <param name="alert">Indicates to alert the button.</param>
        /// <param name="flash">Indicates to set an flashing button.</param>
        /// <param name="numOfBlinks">Number of times to blink. Valid only if flash param is set to true</param>
        public void AlterBackColor(bool alert, bool flash, int numOfBlinks)
        {
            // When the alert color is off, the flash goes to AlertColor; when it is on, the flash
            // goes to BasicColor, so a blink always swaps between the two colors.
            Color flashColor = BasicColor;

            // Any running blink is stopped first so the new colors are not overwritten by a
            // pending tick.
            StopBlinkTimer();

            if (alert)
            {
                this.BackColor = AlertColor;
            }
            else
            {
                this.BackColor = BasicColor;
                flashColor = AlertColor;
            }

            if (flash)
            {
                // Saves the steady color before blinking, so StopBlinkOnClick returns to it.
                _orgColor = this.BackColor;
                Blink(flashColor, numOfBlinks);
            }
        }

        /// <summary>
        /// Alters the color of the button background.
        /// </summary>
        /// <param name="alert">Indicates to alert the button.</param>
        /// <param name="flash">Indicates to set an flashing button.</param>
        public void AlterBackColor(bool alert, bool flash)
        {
            AlterBackColor(alert, flash, 5);
        }

        /// <summary>
        /// Blinks the background of the button.
        /// </summary>
        /// <param name="blinkColor"></param>
        /// <param name="numberOfBlinks"></param>
        [Published]
        public virtual void Blink(Color blinkColor, int numberOfBlinks)
        {
            // Counts ticks, not blinks: 5 blinks give 2*(5-1)=8 ticks, or 4 color pulses at 500 ms
            // each. A value of 1 or less gives 0 or a negative limit, so the timer stops after the
            // first pulse.
            _maxBlinks = 2 * (numberOfBlinks - 1);
            _blinkColor = blinkColor;
            StartBlinkTimer();
        }

        /// <summary>
        /// Blinks the background of the button.  This defaults to Orange and blinks 5 times.
        /// </summary>
        [Published]
        public void Blink()
        {
            Blink(Utilities.Palette.Orange, 5);
        }

        /// <summary>
        /// Blinks the background of the button.  This defaults to 5 blinks. 
        /// </summary>
        /// <param name="blinkColor">The blink color.</param>
        [Published]
        public void Blink(Color blinkColor)
        {
            Blink(blinkColor, 5);
        }

        /// <summary>
        /// Blinks the background of the button.  This defaults to Orange. 
        /// </summary>
        /// <param name="numberOfBlinks">The number of blinks.</param>
        [Published]
        public void Blink(int numberOfBlinks)
        {
            Blink(Utilities.Palette.Orange, numberOfBlinks);
        }

        private void StartBlinkTimer()
        {
            // The timer is created once and reused, so the Tick handler is attached only once.
            if (_blinkTimer == null)
            {
                _blinkTimer = new Timer();
                _blinkTimer.Interval = 500;
                _blinkTimer.Tick += _blinkTimer_Tick;
            }
            _blinkTimer.Start();
        }

        private void StopBlinkTimer()
        {
            if (_blinkTimer != null)
            {
                _blinkTimer.Stop();
                // Resetting the counter lets the next Blink start at the first phase again.
                _blinkCounter = 0;
            }
        }

        /// <summary>
        /// Stops the blink on click.
        /// </summary>
        [Published]
        public virtual void StopBlinkOnClick()
        {
            StopBlinkTimer();
            BackColor = _orgColor;
        }

        private void _blinkTimer_Tick(object sender, EventArgs args)
        {
            // Ticks can still arrive after the item is disposed; touching BackColor then would
            // reach a disposed toolkit object.
            if (IsDisposed)
            {
                return;
            }
            _blinkCounter++;

            // Odd ticks save the current color and show the blink color; even ticks restore the
            // saved color.
            if ((_blinkCounter % 2) != 0)
            {
                _orgColor = this.BackColor;
                this.BackColor = _blinkColor;
            }
            else
            {
                this.BackColor = _orgColor;
            }

            if (_blinkCounter >= _maxBlinks && (_blinkCounter % 2) == 0)
            {
                StopBlinkTimer();
            }
        }

        private Timer _blinkTimer;
        private int _maxBlinks;
        private int _blinkCounter;
        private Color _blinkColor;
        private Color _orgColor;

        internal override IStatusBarItem InternalStatusBarItem { get { return _statusBarButton; } }
    }
}
