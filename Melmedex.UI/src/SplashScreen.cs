/*
 * Shows the startup splash screen and keeps its status line updated while the program starts.
 * Start creates and shows the screen. Assigning Kernel moves subscriptions from any previous
 * kernel to the new one and forwards its startup progress to the status line, plus its add-in
 * events unless in sim mode. End unsubscribes the add-in handler, then hides and disposes the
 * screen. Start must run before Kernel is set, because the setter writes a message to the screen.
 */
using System;
using Melmedex.Core;
using Melmedex.Core.Locale;
using Melmedex.Core.Messaging;
using Melmedex.Core.Events;
using Melmedex.Core.Addins;
using Melmedex.Utilities;
using Palette = Melmedex.Utilities.Palette;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI
{
    // This class does what projectSplashScreen.py does: it displays the splash screen,
    // feeds it people's attention-holding messages, and ultimately shuts it down.
    internal class SplashScreen
    {
        private AddinManager.AddinManagerEventDelegate _addinEventHandler;
        private Kernel _kernel;
        private Melmedex.UI.Toolkit.SplashScreen _splashscreen;
        private DateTime _startTime;

        public bool End()
        {
            // End relies on Kernel having been set, since it reaches the add-in manager through
            // _kernel.
            _kernel.AddinManager.AddinEvent -= _addinEventHandler;

            if (_splashscreen != null)
            {
                _splashscreen.Hide();
                DisposeSplashScreen();
            }
            return true;
        }

        public bool Start(Image image)
        {
            try
            {
                _splashscreen = new Melmedex.UI.Toolkit.SplashScreen();
                _splashscreen.Image = image;
                
                _splashscreen.ForeColor = new Melmedex.Utilities.Color(21, 21, 21);
                _splashscreen.SetStatusBackgroundColor(Palette.White);
                _startTime = DateTime.Now;
                _splashscreen.Show();
                _splashscreen.Message = "Initializing Licensing...";
            }
            catch
            {
                // Crash and burn, rather than getting wobbly and limping along..
                DisposeSplashScreen();
                // A bare throw keeps the original stack trace, after the partly built screen and
                // its image have been disposed.
                throw;
            }
            return true;
        }

        public Kernel Kernel
        {
            set
            {
                // Reassigning the same kernel returns early, so handlers are not subscribed twice.
                if (_kernel == value)
                    return;
                if (_kernel != null)
                {
                    if (_addinEventHandler != null)
                    {
                        _kernel.AddinManager.AddinEvent -= _addinEventHandler;
                        _addinEventHandler = null;
                    }
                    // One handler method serves both the add-in event and startup progress.
                    _kernel.StartupProgressEvent -= AddinEventHandler;
                }

                _kernel = value;
                // In sim mode add-in events are not forwarded, but startup progress still is.
                if (_kernel != null && !Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                {
                    _addinEventHandler = new AddinManager.AddinManagerEventDelegate(AddinEventHandler);
                    _kernel.AddinManager.AddinEvent += _addinEventHandler;
                }

                if (_kernel != null)
                    _kernel.StartupProgressEvent += AddinEventHandler;
                _splashscreen.Message = Message.Format("Initializing Workbench...");
            }
        }

        private void AddinEventHandler(IEvent eventInfo)
        {
            if (_splashscreen != null)
            {
                // An event that is a message shows its text. An AddinInfo event shows its
                // userMessage item, which becomes null if that item is missing or not a string.
                IMessage msg = eventInfo as IMessage;
                if (msg != null)
                    _splashscreen.Message = msg.Message;
                else if (eventInfo.Name == "AddinInfo")
                    _splashscreen.Message = eventInfo.GetData("userMessage") as string;
            }
        }

        private void DisposeSplashScreen()
        {
            if (_splashscreen != null)
            {
                try
                {
                    // A failure while disposing the image is swallowed, so the screen itself is
                    // still disposed and the field cleared.
                    _splashscreen.Image.Dispose();
                }
                catch (Exception){}
                _splashscreen.Dispose();
                _splashscreen = null;
            }
        }
    }
}
