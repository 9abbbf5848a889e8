using System;
using System.Collections.Generic;
using System.Diagnostics;
using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Provides information and action related to the application as a whole.
    /// </summary>
    [Published]
    public sealed class Application
    {
        #region Events

        /// <summary>
        /// Raised when the application is idle.
        /// </summary>
        public static event Interfaces.IdleHandler OnIdle;

        #endregion

        #region Statics

        /// <summary>
        /// Runs once, before any static member is used, so the dictionary and the native
        /// application exist before any translation or Run call.
        /// </summary>
        static Application()
        {
            // This seems like a good place to initialize since it has to be done before
            // the Application is used.
            _translationDictionary = new Dictionary<string, string>();

            // Also records the creating thread. DoEvents later compares against it.
            InstantiateIApplication();
        }

        /// <summary>
        /// Initialize the application.  This is usually taken care of automatically.
        /// </summary>
        /// <returns>True if initialization was successful, false otherwise.</returns>
        [Published]
        public static bool Initialize()
        {
            // Builds the application again only after Dispose has cleared it. A second call while
            // one exists returns true and leaves it as it is.
            if (_app == null)
            {
                InstantiateIApplication();
            }

            return _app != null;
        }

        /// <summary>
        /// Runs the application.  This is normally taken care of for you.
        /// </summary>
        [Published]
        public static void Run()
        {
            // Hooks the idle forwarder right before the loop starts. Calling Run twice attaches it
            // twice, and each idle then raises OnIdle twice.
            _app.OnIdle += _app_OnIdle;
            _app.Run();
        }

        static void _app_OnIdle()
        {
            // Reads the static event at the moment the native idle fires, so subscribers added
            // after Run still receive it.
            if (OnIdle != null)
            {
                OnIdle();
            }
        }

        /// <summary>
        /// Quits the application.
        /// </summary>
        [Published]
        public static void Quit()
        {
            _app.Quit();
        }

        /// <summary>
        /// Gets the system double click interval.
        /// </summary>
        /// <remarks>
        /// This is the maximum amount of time allowed between clicks
        /// for them to be considered a double-click.
        /// </remarks>
        /// <value>The double click interval, in milliseconds.</value>
        public static int DoubleClickInterval
        {
            get { return _app.DoubleClickInterval; }
        }

        /// <summary>
        /// Gets the number of lines to scroll on the mouse wheel up or down.
        /// </summary>
        public static int WheelScrollLines
        {
            get { return _app.WheelScrollLines; }
        }

        /// <summary>
        /// Gets the control with the keyboard focus.
        /// </summary>
        /// <value>The control that returns keystrokes.</value>
        [Published]
        public static Control FocusedControl
        {
            get
            {
                // Native controls carry their wrapper in Tag. A control with no toolkit wrapper
                // yields null here.
                Interfaces.IControl ctrl = _app.FocusedControl;
                if (ctrl != null)
                {
                    return ctrl.Tag as Control;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the active top level window.
        /// </summary>
        [Published]
        public static Control GetActiveTopLevelControl()
        {
            // Matches the OS foreground handle against this application's top-level windows only.
            // A foreground window in another process gives null.
            IntPtr ctrlHandle = GlobalAPI.GetForegroundWindowHandle();
            foreach (Control control in GetTopLevelControls())
            {
                // GetTopLevelControls can hold null entries for native windows whose Tag is not a
                // Control.
                if (control == null)
                {
                    continue;
                }

                if (control.Handle == ctrlHandle)
                {
                    return control;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets an array of all top level Controls in the application.
        /// </summary>
        /// <returns>An array of all top level Controls in the application.</returns>
        [Published]
        public static System.Collections.ObjectModel.ReadOnlyCollection<Control> GetTopLevelControls()
        {
            Interfaces.IControl[] ctrls = _app.TopLevelControls;
            int ctrlCnt = ctrls.Length;
            Control[] controls = new Control[ctrlCnt];
            for (int i = 0; i < ctrlCnt; i++)
            {
                // Keeps one slot per native window, so the count always equals the native count
                // even when a slot is null.
                controls[i] = ctrls[i].Tag as Control;
            }

            return ListOperations.GetReadOnlyCollection<Control>(controls);
        }

        /// <summary>
        /// Gets the state of the mouse buttons.
        /// </summary>
        /// <value>A MouseButton variable describing the state of valid mouse buttons.</value>
        /// <remarks>
        /// This variable may be retrieved in a <see cref="Window"/> that does not have the focus.
        /// </remarks>
        public static MouseButton MouseButtons
        {
            get { return _app.MouseButtons; }
        }

        /// <summary>
        /// Gets the state of the keyboard modifier keys.
        /// </summary>
        /// <value>A Keys variable describing the state of valid keyboard modifier keys.</value>
        /// <remarks>
        /// This variable may be retrieved in a <see cref="Window"/> that does not have the focus.
        /// </remarks>
        public static Keys ModifierKeys
        {
            get { return _app.ModifierKeys; }
        }

        /// <summary>
        /// Gets a value indicating whether the Melmedex UI toolkit is running alongside Qt.
        /// </summary>
        public static bool IsUsingQt
        {
            get { return _usingQt; }
        }

        /// <summary>
        /// Gets the active window.
        /// </summary>
        public static Control ActiveWindow
        {
            get
            {
                Interfaces.IControl ctrl = _app.ActiveWindow;
                if (ctrl == null)
                {
                    return null;
                }

                return ctrl.Tag as Control;
            }
        }

        /// <summary>
        /// Call this when you want the application to process events
        /// which take place outside of a loop.  This is sometimes the case if you're
        /// not using an MVC architecture.
        /// </summary>
        public static void DoEvents()
        {
            // If we're off of the startup thread we ignore this request
            if (_startupThreadHash != System.Threading.Thread.CurrentThread.GetHashCode())
            {
                return;
            }
            _app.DoEvents();
        }

        /// <summary>
        /// Disposes of global resources used by the application.
        /// </summary>
        [Published]
        public static void Dispose()
        {
            // Shared drawing and cursor resources are released first, then the native application.
            // After this every member that uses _app fails until Initialize runs again.
            Cursors.Dispose();
            Drawing.Pens.Dispose();
            Drawing.Brushes.Dispose();
            EmbeddedImageAndIconLibrary.Dispose();

            // Unhooks first so a late native exception cannot call into a disposed application.
            _app.UnhandledException -= OnUnhandledException;
            _app.Dispose();
            _app = null;
        }

        /// <summary>
        /// Brings the window -- or the topmost parent window of the control passed in, if it's not a window
        /// -- to the top of the window hierarchy, focusing on it and making it visible above other windows.
        /// </summary>
        /// <param name="control">The Control whose topmost window you wish to make active.</param>
        public static void ActivateWindow(Control control)
        {
            if (control == null)
            {
                return;
            }

            Control topMostParent;
            // Windows and dialogs are already top level. Any other control is walked up to its
            // topmost parent, which may be null if it is not parented yet.
            if ((control is Window) || (control is Dialog))
            {
                topMostParent = control;
            }
            else
            {
                topMostParent = control.FindTopMostParentControl();
            }

            if (topMostParent == null)
            {
                return;
            }

            GlobalAPI.BringWindowToTop(topMostParent.Handle);
        }

        /// <summary>
        /// This uses the Process to activate the main window of the Process.
        /// </summary>
        /// <param name="process"></param>
        public static void ActivateWindow(Process process)
        {
            if (process == null)
            {
                return;
            }

            // Returns IntPtr.Zero when the process has no main window yet, and the call is then
            // skipped.
            IntPtr mainWindowHandle = GlobalAPI.FindMainWindowHandle(process);
            if (mainWindowHandle == IntPtr.Zero)
            {
                return;
            }

            GlobalAPI.BringWindowToTop(mainWindowHandle);
        }

        /// <summary>
        /// Gets the Control located at a global point on the screen.
        /// </summary>
        /// <param name="point">A Point containing the global coordinates of interest, in pixels.</param>
        /// <returns>The Control on the screen at the given position.</returns>
        public static Control GetControlAtPoint(Drawing.Point point)
        {
            Interfaces.IControl ctrl = _app.GetControlAtPoint(point);
            if (ctrl == null)
            {
                return null;
            }

            return ctrl.Tag as Control;
        }

        #endregion

        public static event EventDelegate DragDropInitiated;

        /// NOT EXPORTED
        /// 
        /// <summary>
        /// Called back to the toolkit notifying it that a drag and drop operation has been initiated.
        /// </summary>
        internal static void ProcessDragDropInitiated(EventArgs args)
        {
            if (DragDropInitiated != null)
            {
                DragDropInitiated(null, args);
            }
        }

        internal static void SetUsingQtFlag(bool value)
        {
            _usingQt = value;
        }

        /// <summary>
        /// Subscribes the public OnIdle delegate as it is now, which is null in the static
        /// constructor. Idle forwarding depends on the handler added in Run.
        /// </summary>
        private static void InstantiateIApplication()
        {
            _app = UIFactory.newApplication();
            _app.OnIdle += OnIdle;
            _app.UnhandledException += OnUnhandledException;

            // The hash stands in for thread identity. DoEvents runs only on the thread that last
            // built the application.
            _startupThreadHash = System.Threading.Thread.CurrentThread.GetHashCode();
        }

        /// <summary>
        /// Unwraps the native sender and raises the public event with just the exception. With no
        /// subscriber the exception is dropped here.
        /// </summary>
        private static void OnUnhandledException(Interfaces.IApplication sender, Exception e)
        {
            if (UnhandledException != null)
            {
                UnhandledException(e);
            }
        }

        public static List<Process> RegisteredProcesses
        {
            get { return OSWindowManager.Processes; }
        }

        /// <summary>
        /// Gets the mapping of untranslated UTF-8 strings to a translated UTF-8 string.
        /// </summary>
        public static Dictionary<string, string> TranslationDictionary
        {
            get { return _translationDictionary; }
        }

        /// <summary>
        /// Allows windows to register alternate management of OS based window events.
        /// This functionality is used in Qt to ensure control tab transitions between
        /// Qt windows (which use application events) and Toolkit windows (which manage 
        /// OS based messages).
        /// </summary>
        /// <param name="process">The Windows OS process.</param>
        /// <param name="ctrlTabHandler">The handler to give control tabs to.</param>
        public static void RegisterWindow(Process process, EventDelegate ctrlTabHandler)
        {
            if (process == null)
            {
                return;
            }

            OSWindowManager.RegisterWindow(process, ctrlTabHandler);
        }

        /// <summary>
        /// This takes in a non-translated string and looks up the translated value to it.
        /// In development mode, we wrap the text with ( ) braces.
        /// Otherwise, too many strings are not translated to be able to visually check.  The
        /// braces allow an easy visualization of strings that are not translated (since we
        /// know what is being seen without translation).
        /// </summary>
        /// <param name="nonTranslatedString"></param>
        /// <returns></returns>
        internal static string TranslatedString(string nonTranslatedString)
        {
            string translatedString;
            // Throws ArgumentNullException for a null key, because Dictionary does not accept null
            // keys.
            if (_translationDictionary.TryGetValue(nonTranslatedString, out translatedString))
            {
                return translatedString;
            }

            // Only the exact value "1" turns development mode on. Then a miss such as "Open" is
            // shown as "(Open)", so untranslated text stands out on screen.
            string environmentVarValue = Environment.GetEnvironmentVariable("MELMEDEX_FRAMEWORK_DEVELOPMENT");
            if ((!String.IsNullOrEmpty(environmentVarValue)) && (environmentVarValue == "1"))
            {
                translatedString = '(' + nonTranslatedString + ')';
                }
            else
            {
                translatedString = nonTranslatedString;
            }

            return translatedString;
        }

        private static Interfaces.IApplication _app;
        private static int _startupThreadHash;
        private static bool _usingQt;

        private static Dictionary<string, string> _translationDictionary;

        #region Events

        public static event UnhandledExceptionHandler UnhandledException;

        #endregion
    }
}
