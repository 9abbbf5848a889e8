namespace Melmedex.UI
{
    using System;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Sdk;
    using Melmedex.UI.Toolkit;
    using Melmedex.UI.Toolkit.Drawing;
    using Melmedex.UI.Toolkit.WindowManager;
    using Melmedex.UI.Views;
    using Window = Melmedex.UI.Toolkit.Window;
    using MelvirenTiming = Melmedex.Utilities.MelvirenTiming;

    /// <summary>
    /// MainWindow View that supports the creation and control of
    ///  MainWindow window.  It will display the main window and the corresponding toolbars.
    /// </summary>
    [Published(SupportLevel.Wrapable)]
    public class FrameWindow : IDisposable
    {

        #region Fields

        private UIManager _ui; // The UI environment
        private MenubarManager _menubar;
        private ToolbarManager _toolbar;  // The toolbar manager
        private Window _window;
        private WindowState _lastWindowState; // Last known window state so we can determine if it changed
        private WindowManager _winManager;
        private Rectangle _windowBounds;
        private Rectangle _navigatorBounds;

        #endregion



        internal Rectangle WindowBounds
        {
            get { return _windowBounds; }
            set { _windowBounds = value; }
        }

        internal Rectangle NavigatorBounds
        {
            get { return _navigatorBounds; }
            set { _navigatorBounds = value; }
        }

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public FrameWindow()
        {

        }

        internal ToolbarManager ToolbarManager
        {
            get { return _toolbar; }
        }

        //this is here so that the view navigator can be updated
        internal MenubarManager Menubar
        {
            get { return _menubar; }
        }

        internal void Create(int x, int y, int width, int height, WindowState windowState)
        {
            _window = new Window();
            _winManager = new WindowManager();
            _winManager.Version = 1;
            _winManager.Parent = _window;
            _window.Size = new Size(width, height);
            // A secondary window opened exactly at the main window's position is offset by 25
            // pixels on each axis so it does not cover the main window.
            if (this != UIManager.Instance.MainWindow)
            {
                if (x == UIManager.Instance.MainWindow.Window.Location.X)
                {
                    if (y == UIManager.Instance.MainWindow.Window.Location.Y)
                    {
                        x += 25;
                        y += 25;
                    }
                }
            }

            _window.Location = new Point(x, y);
            _window.WindowState = windowState;

            _window.SizeChanged += new SizeChangedEventDelegate(_window_SizeChanged);
            _window.LocationChanged += new LocationChangedEventDelegate(_window_LocationChanged);

            _menubar = new MenubarManager(_window);
            _toolbar = new ToolbarManager(_window);
            // Menus and toolbars are filled from the operation registry, so registration must be
            // committed before windows are created.
            if (_menubar != null)
            {
                _menubar.PopulateMenus(GetUI().GuiOperationRegistry);
            }
            _toolbar.PopulateToolBars(GetUI().GuiOperationRegistry);
            _toolbar.InitializeToolBars();
            _lastWindowState = windowState;
        }

        private void _window_LocationChanged(object sender, LocationChangedEventArgs args)
        {
            // Bounds are recorded only in Normal state, so maximized or minimized bounds never
            // overwrite the restore size; navigator mode keeps its own bounds.
            if (this.Window.WindowState == WindowState.Normal)
            {
                if (this.Window.NavMode == false)
                {
                    _windowBounds = _window.Bounds;
                }
                else
                {
                    _navigatorBounds = _window.Bounds;
                }
            }
        }

        private void _window_SizeChanged(object sender, SizeChangedEventArgs args)
        {
            if (this.Window.WindowState == WindowState.Normal)
            {
                if (this.Window.NavMode == false)
                {
                    _windowBounds = _window.Bounds;
                }
                else
                {
                    _navigatorBounds = _window.Bounds;
                }
            }

            // A restore from Minimized triggers a full UI refresh; the last state is tracked here
            // because this event carries no previous state.
            if (_lastWindowState != this.Window.WindowState)
            {
                if (_lastWindowState == WindowState.Minimized)
                {
                    GetUI().RefreshAfterMinimized();
                }
                _lastWindowState = this.Window.WindowState;
            }
        }

        /// <summary>
        /// Disposes a GUI window.This method is normally
        /// <b>not</b> called by the user as the framework handles window disposal.
        /// </summary>
        public virtual void Dispose()
        {
            if (_window != null)
            {
                if (_menubar != null)
                {
                    _menubar.Dispose();
                }
                if (_toolbar != null)
                {
                    _toolbar.Dispose();
                }
                // Handlers are detached before disposal; removing new delegate instances works
                // because delegate equality compares target and method.
                _window.SizeChanged -= new SizeChangedEventDelegate(_window_SizeChanged);
                _window.LocationChanged -= new LocationChangedEventDelegate(_window_LocationChanged);
                _window.Dispose();
                _window = null;
            }
        }

        internal void Show(bool initialVisibility)
        {
            _window.Visible = initialVisibility;
            _window.Show();
            if (_window.WindowState == WindowState.Normal)
            {
                // The initial normal bounds are captured after Show, since no size or location
                // event may have fired yet.
                _windowBounds = new Rectangle(_window.Location, _window.Size);
            }

            _winManager.UpdateAll();
        }

        /// <summary>
        /// Returns the native Window associated with this frame.
        /// </summary>
        [Published(SupportLevel.Wrapable)]
        public Window Window
        {
            get { return _window; }
        }

        internal WindowManager WindowManager
        {
            get { return _winManager; }
        }

        /// <summary>
        /// The active view controls how this frame refreshes.
        /// Allows the toolbar and the other elements in the frame be in synch with the active view in the subframe.
        /// </summary>
        /// <param name="activeView">The view that is active in the current tab</param>
        internal void Refresh(View activeView)
        {
            using (new MelvirenTiming.TimerScope("refresh toolbar"))
            {
                ToolbarManager.Refresh(activeView);
            }
            // The menu is refreshed only while it is visible, which saves work when the menu bar
            // is hidden.
            if (Menubar.MenuBar.Visible)
            {
                using (new MelvirenTiming.TimerScope("refresh menu"))
                {
                    Menubar.Refresh(activeView);
                }
            }
        }

        /// <returns>The active UIManager instance (gui environment)</returns>
        internal UIManager GetUI()
        {
            // The UIManager is fetched on first use rather than in the constructor.
            if (_ui == null)
            {
                _ui = UIManager.Instance;
            }
            return _ui;
        }
    }
}
