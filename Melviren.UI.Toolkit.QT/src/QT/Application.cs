using System;
using System.Collections.Generic;
using Melmedex.UI.Toolkit.QT;
using Melmedex.UI.Toolkit.QT.CustomMarshalers;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.QT.UtilityFunctions;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using System.Diagnostics;
using System.Reflection;
using Melmedex.Utilities;
using IO = System.IO;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    ///  This class represents an QT application.
    /// </summary>
    public class Application : IApplication
    {
        // Native pointer
        private System.IntPtr _pApp;
        // EventHandler
        private Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_onIdleEvent _onIdleEventDel;

        #region Public Interface

        #region Implementation

        /// <summary>
        /// Constructor.
        /// </summary>
        public Application()
        {
            // This must run before the native application is created. It prepends the bundled Qt
            // folder to the library search path, and native Qt libraries resolved before that
            // point would not find it.
            SetPluginDirectory();
            _pApp = Melmedex.UI.Toolkit.QTC.Application.new_melviren_qt_Application();

            // The translation is only installed for a non-empty locale that does not contain
            // "en-us". The check is a case-sensitive substring test.
            string lang = ApplicationConfiguration.GetMelmedexLocaleEnvironment();
            if (!string.IsNullOrEmpty(lang) && !lang.Contains("en-us"))
            {
                // The translation file is read from Framework/Language/<lang>/qt_<lang>.qm under
                // the install root. For example, "de-de" gives
                // Framework/Language/de-de/qt_de-de.qm.
                string languageDir = IO.Path.Combine(ApplicationConfiguration.DefaultConfiguration.WorkbenchInstallRootDirectoryPath,
                                                IO.Path.Combine("Framework", "Language"));
                Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_installTranslation(
                    _pApp, IO.Path.Combine(languageDir, IO.Path.Combine(lang, "qt_" + lang + ".qm")));
            }

            SetNames();
            SetAppStorageDirectory();
            // The delegate is kept in a field because native code holds only a function pointer.
            // If it were a local, the garbage collector could collect it and a later idle callback
            // would call into freed memory.
            _onIdleEventDel = new Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_onIdleEvent(Application_OnIdle);
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_setOnIdleEventCallback(_pApp, _onIdleEventDel);
        }

        /// <summary>
        /// Starts the application.
        /// </summary>
        public void Run()
        {
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_Exec(_pApp);
        }

        /// <summary>
        /// Quits the application.
        /// </summary>
        public void Quit()
        {
            // since all controls are removed from view at once before the application destruction
            // therefore we will suppress all controls finalization because otherwise they will
            // try to access the main application object
            DisposableObject.SuppressAllFinalizersInMap();
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_Quit(_pApp);
        }

        /// <summary>
        /// Processes pending events and then returns.
        /// </summary>
        public void DoEvents()
        {
            DoEvents_Static();
        }

        /// <summary>
        /// Gets the current "double-click interval." 
        /// The "double-click interval" is the maximum amount of time, in milliseconds, 
        /// that can elapse between the first and second clicks of 
        /// a double-click.
        /// </summary>
        /// <value>
        /// The double-click interval, in milliseconds.
        /// </value>
        public int DoubleClickInterval
        {
            get
            {
                return Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_getDoubleClickInterval();
            }
        }

        /// <summary>
        /// Number of lines to scroll for one step of the mouse wheel.
        /// </summary>
        public int WheelScrollLines
        {
            get
            {
                return Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_getWheelScrollLines();
            }
        }

        public IControl FocusedControl
        {
            get
            {
                System.IntPtr pCtrl = Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_getFocusedControl();
                if (pCtrl == System.IntPtr.Zero)
                    return null;
                return Control.FromPtr(pCtrl) as IControl;
            }
        }

        /// <summary>
        /// Get All of the top level windows of this application. 
        /// </summary>
        /// <value>
        /// Array of top level controls.
        /// </value>
        public IControl[] TopLevelControls
        {
            get
            {
                System.IntPtr pTopLevelControls = Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_getTopLevelControls();
                System.IntPtr[] controlsPtr = IntPtrArray.MarshalNativeToManaged(pTopLevelControls) as System.IntPtr[];
                // The native array is released right after it is copied. From then on, only the
                // managed copy in controlsPtr is used.
                IntPtrArray.CleanUpManagedData(pTopLevelControls);
                List<IControl> controls = new List<IControl>();
                foreach (System.IntPtr controlPtr in controlsPtr)
                {
                    // Pointers with no managed wrapper are skipped, so the result can hold fewer
                    // entries than the native list.
                    Control control = Control.FromPtr(controlPtr);
                    if (control != null)
                        controls.Add(control);
                }
                return controls.ToArray();
            }
        }

        /// <summary>
        /// Gets the current state of the mouse buttons from the mouse device.
        /// </summary>
        /// <value>
        /// Current mouse button state.
        /// </value>
        public Melmedex.UI.Toolkit.MouseButton MouseButtons
        {
            get
            {
                return MouseFunctions.ConvertQtMouseButton(Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_getMouseButtons());
            }
        }

        /// <summary>
        /// Gets the current state of the modifier keys from the keyboard device.
        /// </summary>
        /// <value>
        /// Current state of the modifier keys.
        /// </value>
        public Melmedex.UI.Toolkit.Keys ModifierKeys
        {
            get
            {
                int key = Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_getModifierKeys();

                // Only modifier bits are converted, so zero is passed as the key code.
                return KeyFunctions.ConvertQtKeysToMelvirenKeys(0, key);
            }
        }

        /// <summary>
        /// Gets the currently active window.
        /// </summary>
        /// <value>
        /// The active window.
        /// Returns null if there is none.
        /// </value>
        public IControl ActiveWindow
        {
            get
            {
                System.IntPtr pCtrl = Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_getActiveWindow();
                if (pCtrl == System.IntPtr.Zero)
                    return null;
                return Control.FromPtr(pCtrl) as IControl;
            }
        }

        /// <summary>
        /// Returns the IControl located at the given point
        /// </summary>
        public IControl GetControlAtPoint(Point point)
        {
            // This returns the first top-level window whose bounds contain the point. It returns
            // null when no window does.
            foreach (IControl ctrl in TopLevelControls)
            {
                if (ctrl.Bounds.Contains(point))
                {
                    // Top-level controls whose parent is a GraphicsControl are skipped and the
                    // search moves on to the next one.
                    if (ctrl.Parent as GraphicsControl != null)
                        continue;

                    return SearchForChildrenAtPoint(ctrl, point);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the child component that exists at the given point
        /// </summary>
        private IControl SearchForChildrenAtPoint(IControl parent, Point pt)
        {
            // A GraphicsControl does its own hit-testing. When it finds nothing at the point, the
            // GraphicsControl itself is returned.
            if (parent as GraphicsControl != null)
            {
                Control ctrl = ((GraphicsControl)parent).GetControlAtPoint(pt) as Control;
                if (ctrl != null)
                    return ctrl;
                return parent;
            }

            IControl foundCtrl = parent;
            // Child bounds are in parent client coordinates, so the point is converted here. The
            // recursive call still receives the screen point, because each level converts it
            // again.
            Point localPt = parent.PointToClient(pt);
            foreach (IControl child in parent.Controls)
            {
                if (!child.Visible)
                    continue;

                // The loop does not stop on a match, so the last visible child in the Controls
                // order wins when children overlap.
                if (child.Bounds.Contains(localPt))
                {
                    foundCtrl = SearchForChildrenAtPoint(child, pt);
                }
            }

            return foundCtrl;
        }

        /// <summary>
        /// Used to release resources in a deterministic manner as the managed objects which 
        /// clean up Qt resources are garabage collected in a non-deterministic manner.
        /// </summary>
        public void Dispose()
        {
            // After this call _pApp is no longer valid. Calling Run, Quit or the setters
            // afterwards hands native code a deleted pointer.
            Melmedex.UI.Toolkit.QTC.Application.delete_melviren_qt_Application(_pApp);
        }

        /// <summary>
        /// Event handler for Idle event.
        /// </summary>
        protected void Application_OnIdle()
        {
            if (OnIdle != null)
            {
                OnIdle();
            }
        }

        /// <summary>
        /// Event for when the application becomes idle
        /// </summary>
        public event IdleHandler OnIdle;

        /// <summary>
        /// Event for when qt reports an exception message.
        /// </summary>
        public event UnhandledExceptionHandler UnhandledException;
        #endregion

        #endregion
        #region Internal Functions
        internal static void DoEvents_Static()
        {
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_DoEvents();
        }
        internal static void DoEventsExcludeUserInputEvents_Static()
        {
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_DoEventsExcludeUserInputEvents();
        }
        internal static void SendPostedEvents_Static()
        {
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_SendPostedEvents();
        }
        #endregion
        #region Private Functions
        private void SetNames()
        {
            Assembly exe = Assembly.GetEntryAssembly();
            if (exe == null)
                return;
            object[] values = exe.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (values.Length != 0)
            {
                Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_setProductName(_pApp, ((AssemblyProductAttribute)values[0]).Product);
            }
            values = exe.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (values.Length != 0)
            {
                Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_setCompanyName(_pApp, ((AssemblyCompanyAttribute)values[0]).Company);
            }
        }

        private void SetAppStorageDirectory()
        {
            // The default settings location is the "Qt" folder under the user data directory.
            // MELMEDEX_QT_SETTINGS_DIR overrides it only if that directory exists or can be
            // created.
            string qtSettingsParentDir = IO.Path.Combine(ApplicationConfiguration.DefaultConfiguration.UserDataDirectoryPath, "Qt");
            try
            {
                string customSettingsParentDir = Environment.GetEnvironmentVariable("MELMEDEX_QT_SETTINGS_DIR");
                if (customSettingsParentDir != null)
                {
                    if (!IO.Directory.Exists(customSettingsParentDir))
                    {
                        IO.Directory.CreateDirectory(customSettingsParentDir);
                    }
                    // The directory is checked again after creation, so a failed or partial create
                    // falls back to the default path.
                    if (IO.Directory.Exists(customSettingsParentDir))
                    {
                        qtSettingsParentDir = customSettingsParentDir;
                    }
                }
            }
            catch (Exception)
            {
            }

            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_setAppStorageDirectory(_pApp, qtSettingsParentDir);
        }

        private static bool IsLinux
        {
            get { return ApplicationConfiguration.DefaultConfiguration.IsUnix; }
        }

        private void SetPluginDirectory()
        {
            string userQtFwPath = IO.Path.Combine(ApplicationConfiguration.DefaultConfiguration.AwpRootEnvironmentVariableValue, "tp", "qt_fw");
            // The Qt folder for each platform is fixed here. If it does not exist, nothing is
            // changed and the system Qt libraries are used instead.
            userQtFwPath = IO.Path.GetFullPath(IsLinux ? IO.Path.Combine(userQtFwPath, "5.9.6", "Linux64") : IO.Path.Combine(userQtFwPath, "5.5.1", "Win64"));
            if (!IO.Directory.Exists(userQtFwPath))
            {
                return;
            }
            // put qt fw directory at the beginning of the path
            string pathEnvName = IsLinux ? "LD_LIBRARY_PATH" : "PATH";
            string pathEnvJoiner = IsLinux ? ":" : ";";
            // Prepending makes the bundled lib/bin folder win over any other Qt on the search
            // path. The change affects this process only.
            Environment.SetEnvironmentVariable(pathEnvName, string.Join(pathEnvJoiner, new string[] { 
                IO.Path.Combine(userQtFwPath, IsLinux ? "lib" : "bin"), 
                Environment.GetEnvironmentVariable(pathEnvName)
            }), EnvironmentVariableTarget.Process);

            // Both the binary folder and the plugins folder are registered, so plugins can be
            // found either way.
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_setPluginDirectory(_pApp, IO.Path.Combine(userQtFwPath, IsLinux ? "lib" : "bin"));
            Melmedex.UI.Toolkit.QTC.Application.melviren_qt_Application_setPluginDirectory(_pApp, IO.Path.Combine(userQtFwPath, "plugins"));

        }

        #endregion
    }
}
