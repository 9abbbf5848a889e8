using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Melmedex.UI.Toolkit.QTC
{
    /// <summary>Represents an instance of the Melmedex UI custom application</summary>
    public class Application
    {
        #region extern function calls
        /// <summary>Create a nativeApplication object. (c# will call delete on this later)</summary>
        /// <returns>The unmanaged pointer</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr new_melviren_qt_Application();

        /// <summary>(c# will call this internally), A virtual destructor.</summary>
        /// <param name="p">The unmanaged pointer</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void delete_melviren_qt_Application(IntPtr p);

        /// <summary>Enters the main event loop and waits until exit() is called</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <returns>The return code of the event loop</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Application_Exec(IntPtr p);

        /// <summary>Tells the application to exit with a return code of 0 (success)</summary>
        /// <param name="p">The unmanaged pointer</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_Quit(IntPtr p);

        /// <summary>Sets the product name.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="name">The name.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_setProductName(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string name);

        /// <summary>Sets the company name.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="name">The name.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_setCompanyName(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string name);

        /// <summary>Sets the app storage directory.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="path">The path.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_setAppStorageDirectory(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string path);

        /// <summary>Sets the plugin directory.</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="path">The path.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_setPluginDirectory(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string path);

        /// <summary>Sets the on idle event callback. This callback function will be called by the native side</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="del">The callback function.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_setOnIdleEventCallback(IntPtr p, [MarshalAs(UnmanagedType.FunctionPtr)] melviren_qt_Application_onIdleEvent del);

        /// <summary>Processes any pending events</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_DoEvents();

        /// <summary>This gets the double click interval in milliseconds</summary>
        /// <returns>The double click interval in milliseconds</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Application_getDoubleClickInterval();

        /// <summary>This gets the mouse wheel scroll lines</summary>
        /// <returns>Mouse wheel scroll lines</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Application_getWheelScrollLines();

        /// <summary>Gets the focused control.</summary>
        /// <returns>The unmanaged melmedex control</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Application_getFocusedControl();

        /// <summary>Gets the top level controls (All windows in the application).</summary>
        /// <returns>head pointer to array of all windows in the application</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Application_getTopLevelControls();

        /// <summary>Gets the mouse buttons</summary>
        /// <returns>The mouse buttons currently pressed</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Application_getMouseButtons();

        /// <summary>Gets the modifier keys.</summary>
        /// <returns>The modifier keys</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern int melviren_qt_Application_getModifierKeys();

        /// <summary>Gets the active top level control.</summary>
        /// <returns>The unmanaged melmedex control</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern IntPtr melviren_qt_Application_getActiveWindow();

        /// <summary>Processes pending events, excluding user input events</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_DoEventsExcludeUserInputEvents();

        /// <summary>Forcefully delivers posted events</summary>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_SendPostedEvents();

        /// <summary>This installs the translation onto the C++ application</summary>
        /// <param name="p">The unmanaged pointer</param>
        /// <param name="locale">The locale.</param>
        [DllImport("Melviren.QT.dll")]
        public static extern void melviren_qt_Application_installTranslation(IntPtr p, [MarshalAs(UnmanagedType.LPWStr)] string locale);

        /// <summary>Gets the current thread identifier.</summary>
        /// <returns>The current thread identifier</returns>
        [DllImport("Melviren.QT.dll")]
        public static extern ulong melviren_qt_Application_getCurrentThreadId();

        /// <summary>Called by native code to tell the managed ui that the app is idle (and ready for the next frame to be rendered etc).</summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void melviren_qt_Application_onIdleEvent();
        #endregion

    }
}
