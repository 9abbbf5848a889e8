using IToolkitSDImageInterface=Melmedex.UI.Toolkit.Interfaces.Drawing.IImage;
using ToolkitSDImageType=Melmedex.UI.Toolkit.SD.Image;

using DrawingPointF=System.Drawing.PointF;
using DrawingFont=System.Drawing.Font;
using DrawingSolidBrush=System.Drawing.SolidBrush;

using MelvirenNamespace=Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.SWF
{  
    /// <summary>
    /// Splash screen control (System.Windows.Forms) class.
    /// </summary>
    public class SplashScreen : Control, Interfaces.ISplashScreen
    {
        //fields
        private System.Windows.Forms.Form _splashScreen;
        private Interfaces.ISplashScreenCallback _callbackObj;
        private ToolkitSDImageType _image;
        private System.Windows.Forms.PictureBox _pictureBox;
        private string _message;
        private MelvirenNamespace.Color _statusBarColor;
        bool _showStatusBarBackground;
        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SplashScreen()
        {
            // The control wraps a borderless, centered form that stays out of the taskbar and is
            // filled by a picture box that paints the status message.
            _splashScreen = new System.Windows.Forms.Form();
            _splashScreen.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            _splashScreen.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            _splashScreen.ShowInTaskbar = false;
            _pictureBox = new System.Windows.Forms.PictureBox();
            _pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            _splashScreen.Controls.Add(_pictureBox);
            _pictureBox.Paint+=new System.Windows.Forms.PaintEventHandler(PictureBox_OnPaint);
            // Once the native form is gone the status background is no longer painted until a
            // color is set again.
            _splashScreen.HandleDestroyed += _splashScreen_HandleDestroyed;
            InitializeControl();
        }

        void _splashScreen_HandleDestroyed(object sender, System.EventArgs e)
        {
            _showStatusBarBackground = false;
        }
        #endregion
        #region interface methods
        /// <summary>
        /// Gets or sets the splash screen image to display.
        /// </summary>
        public IToolkitSDImageInterface Image
        {
            get 
            {
                return _image;
            }
            set 
            {
                // Only the toolkit's own image type is accepted, because its underlying bitmap is
                // needed for the picture box and the form size.
                ToolkitSDImageType image = value as ToolkitSDImageType;
                if (image == null)
                    throw new System.ArgumentException("Type mismatch. Incorrect Image type.");
                _image = image;
                _pictureBox.Image = _image.InternalObject;
                // The form takes the image's exact size, so the status text position follows the
                // image height.
                _splashScreen.Size = _image.InternalObject.Size;
            }
        }
        /// <summary>
        /// Sets the message displayed on the splash screen.
        /// </summary>
        public string Message
        {
            set 
            {
                _message = value;
                // Refresh repaints right away, so each new message shows during a blocking startup
                // without waiting for the message loop; under Mono the window is mapped and its
                // picture box painted only once their pending events are processed.
                Refresh();
                System.Windows.Forms.Application.DoEvents();
            }
        }
        /// <summary>
        /// Shows the splash screen.
        /// </summary>
        public override void Show()
        {
            base.Show();
            // The first paint after showing draws the current message straight away.
            Refresh();
        }
        /// <summary>
        /// Hides the splash screen.
        /// </summary>
        public void Hide()
        {
            _splashScreen.Hide();
        }
        /// <summary>
        /// Sets the callback object for the <see cref="Melmedex.UI.Toolkit.Interfaces.ISplashScreen">ISplashScreen</see>.
        /// </summary>
        public void SetCallbackObject(Interfaces.ISplashScreenCallback obj)
        {
            _callbackObj = obj;
        }
        /// <summary>
        /// Sets the StatusBar Background Color of the SplashScreen.
        /// </summary>
        /// <param name="color">Specifies the Background Color.</param>
        public void SetStatusBackgroundColor(MelvirenNamespace.Color color)
        {
            _statusBarColor = color;
            // Setting a color turns the status background on; only destruction of the form handle
            // turns it off again.
            _showStatusBarBackground = true;
        }
        /// <summary>
        /// Disposes the control.
        /// </summary>
        public override void Dispose()
        {
            _splashScreen.Dispose();
            _pictureBox.Dispose();
        }
        #endregion
        #region protected properties
        /// <summary>
        /// Internal use: Gets the actual form object.
        /// </summary>
        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get {return _splashScreen;}
        }
        /// <summary>
        /// Gets the IControlCallback object.
        /// </summary>
        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj;}
        }
        #endregion
        #region protected methods
        /// <summary>
        /// On Image-Paint
        /// </summary>
        protected void PictureBox_OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(sender, e);
            DrawingFont myFont=new DrawingFont("Microsoft Sans Serif",8);
            // The text baseline sits 20 pixels above the bottom of the picture, for example at y
            // 280 for a 300 pixel high image.
            DrawingPointF myDrawingPoint = new DrawingPointF(1, _pictureBox.Height-20);
            DrawingSolidBrush brush = new DrawingSolidBrush(_splashScreen.ForeColor);

            if (_showStatusBarBackground)
            {
                DrawingSolidBrush backgroundBrush = new DrawingSolidBrush
                    (System.Drawing.Color.FromArgb
                    (_statusBarColor.Alpha, _statusBarColor.Red, _statusBarColor.Green, _statusBarColor.Blue));
                // The band is a fixed 350 by 15 pixels from the left edge; wider images are not
                // covered across their full width.
                e.Graphics.FillRectangle(backgroundBrush, 0, myDrawingPoint.Y, 350, 15);
            }
            // Draw string to screen.
            e.Graphics.DrawString(_message, myFont, brush, myDrawingPoint);
        }
        #endregion
    }
}
