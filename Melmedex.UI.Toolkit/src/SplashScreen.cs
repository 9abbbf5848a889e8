using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities;

using Sdk = Melmedex.Utilities.Sdk;


namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// This class implements splash screen.
    /// </summary>
    public class SplashScreen : Control
    {
        private class Callback : ControlCallback, ISplashScreenCallback
        {
            private SplashScreen _callback;

            internal Callback(SplashScreen callback)
                : base(callback)
            {
                _callback = callback;
            }
        }

        private ISplashScreen _splashScreen;


        /// <summary>
        /// Constructor for Splash class.
        /// </summary>
        public SplashScreen()
        {

            // The peer is created and wired before InitializeControl, which reads InternalControl.
            _splashScreen = UIFactory.newSplashScreen();

            _splashScreen.SetCallbackObject(new Callback(this));

            InitializeControl();
        }

        /// <summary>
        /// The splash image.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_splashScreen.Image == null)
                {
                    return null;
                }
                else
                {
                    // The toolkit Image is recovered from the peer image's Tag; if Tag holds
                    // something else, the getter returns null.
                    return _splashScreen.Image.Tag as Image;
                }
            }
            set
            {
                // A null value throws here; the splash image cannot be cleared.
                _splashScreen.Image = value.InternalImage;
            }
        }

        /// <summary>
        /// Splash string text.
        /// </summary>
        public string Message
        {
            // Write-only: the message cannot be read back.
            set
            {
                _splashScreen.Message = value;
            }
        }

        /// <summary>
        /// Hides the splash.
        /// </summary>
        public void Hide()
        {
            _splashScreen.Hide();
        }

        /// <summary>
        /// Set a status bar background color.
        /// </summary>
        /// <param name="color">the color to use</param>
        public void SetStatusBackgroundColor(Color color)
        {
            _splashScreen.SetStatusBackgroundColor(color);
        }

        /// <summary>
        /// Frees resources of the object.
        /// </summary>
        public override void Dispose()
        {
            _splashScreen.Dispose();
        }

        /// <summary>
        /// The interface peer of the object.
        /// </summary>
        internal override IControl InternalControl
        {
            get
            {
                return _splashScreen;
            }
        }
    }
}
