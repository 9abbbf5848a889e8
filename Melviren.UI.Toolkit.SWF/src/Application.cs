/*
 * Wraps the Windows Forms application object behind the toolkit's IApplication interface and maps
 * native controls back to toolkit wrappers through their Tag property. Run hooks the
 * thread-exception and idle events, then enters the message loop, which Quit ends before
 * unregistering the ActiveQt factory classes. Focus, open-form, active-window and hit-test queries
 * read native state and return the IControl stored in the Tag, or null when there is none. A
 * static shortcut table keyed by WinForms keys is shared by every instance and reached internally
 * through ShortcutDictionary.
 */
using Melmedex.UI.Toolkit.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Application functions
    /// </summary>
    public class Application : IApplication
    {
        #region Fields

        /// <summary>
        /// Static, so one table serves all Application instances; nothing in this class adds
        /// entries, it only exposes the table through ShortcutDictionary.
        /// </summary>
        static Dictionary<System.Windows.Forms.Keys, System.Windows.Forms.ToolStripMenuItem> _shortcutDictionary = new Dictionary<System.Windows.Forms.Keys, System.Windows.Forms.ToolStripMenuItem>();
        #endregion

        #region Constructor
        public Application()
        {
            // Any failure from EnableVisualStyles is swallowed, so constructing the object cannot
            // throw from this call; it has to run before controls are created to take effect.
            try
            {
                System.Windows.Forms.Application.EnableVisualStyles();
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region IApplication Members

        public void Run()
        {
            System.Windows.Forms.Application.ThreadException += Application_ThreadException;
            System.Windows.Forms.Application.Idle += Application_Idle;
            // Runs the message loop on the calling thread with no main form, so it returns only
            // after Exit is called, as Quit does.
            System.Windows.Forms.Application.Run();
        }

        public void Quit()
        {
            System.Windows.Forms.Application.Exit();
            Melmedex.UI.Toolkit.SWF.ActiveQt.AxFactoryManager.UnregisterAllRegisteredClassed();
        }

        public void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }

        public int DoubleClickInterval
        {
            get { return SystemInformation.DoubleClickTime; }
        }

        public int WheelScrollLines
        {
            get { return SystemInformation.MouseWheelScrollLines; }
        }

        public IControl FocusedControl
        {
            get
            {
                // GetFocus gives the focused window of the calling thread's message queue, or zero
                // when that thread has no focus.
                IntPtr hwnd = GetFocus();
                if (IntPtr.Zero == hwnd)
                {
                    return null;
                }
                // FromHandle yields null for windows that are not WinForms controls; a control
                // whose Tag is not an IControl also gives null.
                System.Windows.Forms.Control ctrl = System.Windows.Forms.Control.FromHandle(hwnd);
                if (ctrl != null)
                {
                    return ctrl.Tag as IControl;
                }
                return null;
            }
        }

        public IControl[] TopLevelControls
        {
            get
            {
                FormCollection forms = System.Windows.Forms.Application.OpenForms;
                List<IControl> topLevelControls = new List<IControl>();
                for (int i = 0; i < forms.Count; i++)
                {
                    // Forms whose Tag is not a toolkit wrapper are skipped, so the array can be
                    // shorter than OpenForms.
                    IControl ctrl = forms[i].Tag as IControl;
                    if (ctrl != null)
                    {
                        topLevelControls.Add(ctrl);
                    }
                }
                return topLevelControls.ToArray();
            }
        }

        public MouseButton MouseButtons
        {
            get { return UtilityFunctions.MouseFunctions.ConvertSWFMouseButton(System.Windows.Forms.Control.MouseButtons); }
        }

        public Keys ModifierKeys
        {
            get { return UtilityFunctions.KeyFunctions.ConvertSWFKeysToMelvirenKeys(System.Windows.Forms.Control.ModifierKeys); }
        }

        public IControl ActiveWindow
        {
            get
            {
                System.Windows.Forms.Form form = System.Windows.Forms.Form.ActiveForm;
                if (form == null)
                {
                    return null;
                }
                return form.Tag as IControl;
            }
        }

        /// <summary>
        /// The point is compared with form.Bounds, so it is in screen coordinates. Every visible
        /// form is checked and ctrl is overwritten each time, so when forms overlap the last
        /// matching one in OpenForms order wins.
        /// </summary>
        public IControl GetControlAtPoint(Melmedex.UI.Toolkit.Drawing.Point point)
        {
            System.Drawing.Point pt = SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenPoint(point);
            System.Windows.Forms.Control ctrl = null;

            foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms)
            {
                if (form.Visible)
                {
                    if (form.Bounds.Contains(pt))
                    {
                        System.Windows.Forms.Control child = SearchForChildrenAtPoint(form, pt);
                        if (child != null)
                        {
                            ctrl = child;
                        }
                        else
                        {
                            ctrl = form;
                        }
                    }
                }
            }
            if (ctrl == null)
            {
                return null;
            }
            if (ctrl.Tag is IControl)
            {
                return (IControl)ctrl.Tag;
            }
            else
            {
                // A native child with no wrapper of its own is resolved by walking up its parents
                // to the nearest wrapped control.
                return Control.FindClosestToolkitWrapperAssociatedWithControl_SearchParents(ctrl);
            }
        }

        public event IdleHandler OnIdle;

        public event UnhandledExceptionHandler UnhandledException;
        #endregion

        #region Implementation
        /// <summary>
        /// Descends one level per call: the screen point is converted to this parent's client
        /// coordinates, the visible child under it is found, and the search repeats inside that
        /// child. The deepest hit is returned, or null when the point lies on the parent itself.
        /// </summary>
        private System.Windows.Forms.Control SearchForChildrenAtPoint(System.Windows.Forms.Control parent, System.Drawing.Point pt)
        {
            System.Windows.Forms.Control ctrl = parent.GetChildAtPoint(parent.PointToClient(pt),
                GetChildAtPointSkip.Invisible);
            if (ctrl != null)
            {
                System.Windows.Forms.Control child = SearchForChildrenAtPoint(ctrl, pt);
                if (child != null)
                {
                    return child;
                }
                return ctrl;
            }
            return null;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Does nothing; the static idle and thread-exception handlers attached by Run stay
        /// attached.
        /// </summary>
        public void Dispose()
        {
            return;
        }

        #endregion

        #region Internal Members
        internal static Dictionary<System.Windows.Forms.Keys, System.Windows.Forms.ToolStripMenuItem> ShortcutDictionary
        {
            get
            {
                return _shortcutDictionary;
            }
        }
        #endregion

        [DllImport("user32.dll")]
        private static extern IntPtr GetFocus();

        #region Event Handlers
        /// <summary>
        /// Raised by WinForms each time the message queue becomes empty; forwarded only when a
        /// listener is attached.
        /// </summary>
        private void Application_Idle(object sender, System.EventArgs e)
        {
            if (OnIdle != null)
            {
                OnIdle.Invoke();
            }
        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null.
            UnhandledExceptionHandler handler = UnhandledException;
            if (handler != null)
            {
                handler.Invoke(this, e.Exception);
            }
            // The console log is written whether or not a handler was invoked.
            Console.WriteLine("!~~~Worker thread crashed~~~!\n{0}\n{1}\nFrom: {2}", e, e.Exception.Message, e.Exception.Source);
            // Walks the whole InnerException chain; for a ReflectionTypeLoadException it also
            // prints each loader exception, which holds the per-type load failures.
            for (Exception x = e.Exception; x != null; x = x.InnerException)
            {
                Console.WriteLine("--- {0}: {1}\n{2}", x.GetType().ToString(), x.Message, x.StackTrace);
                if (x is System.Reflection.ReflectionTypeLoadException)
                {
                    foreach (Exception lx in (x as System.Reflection.ReflectionTypeLoadException).LoaderExceptions)
                    {
                        Console.WriteLine("+++ {0}: {1}\n{2}", lx.GetType(), lx.Message, lx.StackTrace);
                    }
                }
            }
        }
        #endregion
    }
}
