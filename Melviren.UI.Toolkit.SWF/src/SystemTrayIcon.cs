using IToolkitSDIconInterface=Melmedex.UI.Toolkit.Interfaces.Drawing.IIcon;
using ToolkitSDIconType=Melmedex.UI.Toolkit.SD.Icon;

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// System Tray control (System.Windows.Forms) class.
    /// </summary>
    public class SystemTrayIcon : Interfaces.ISystemTrayIcon
    {
        //fields
        private System.Windows.Forms.NotifyIcon _systemTrayIcon;
        private ToolkitSDIconType _icon;
        private Interfaces.ISystemTrayIconCallback _callback;

        #region Constructors
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public SystemTrayIcon()
        {
            _systemTrayIcon = new System.Windows.Forms.NotifyIcon();
            // Only double-clicks are forwarded; single clicks reach no callback.
            _systemTrayIcon.MouseDoubleClick += OnDoubleClick;
        }
        #endregion
        #region interface methods
        /// <summary>
        /// Gets or sets the system tray icon object.
        /// </summary>
        public IToolkitSDIconInterface Icon
        {
            get { return _icon; }
            set 
            {
                // Only the toolkit's own icon type is accepted, since the native icon comes from
                // it.
                ToolkitSDIconType icon = value as 
                    ToolkitSDIconType;
                if (icon == null)
                    throw new System.ArgumentException("Type mismatch. Incorrect Icon type.");
                // The native icon is set before the field, so a rejected icon leaves the old one
                // in both places.
                _systemTrayIcon.Icon = icon.InternalObject;
                _icon = icon;
            }
        }
        /// <summary>
        /// Gets or sets the text that will be displayed as a tooltip for the
        /// current icon when the cursor is over it.
        /// </summary>
        public string Text
        {
            get { return _systemTrayIcon.Text; }
            set { _systemTrayIcon.Text = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the current icon should be displayed.
        /// </summary>
        public bool Visible
        {
            get { return _systemTrayIcon.Visible; }
            set { _systemTrayIcon.Visible = value; }
        }
        /// <summary>
        /// Sets the context menu the icon should display when the icon is
        /// shown in the system tray and the right mouse button is clicked.
        /// </summary>
        public Interfaces.IContextMenu ContextMenu
        {
            set 
            {
                // Only this library's ContextMenu type works; other menu implementations fail when
                // their native menu strip is read.
                ContextMenu menu = value as ContextMenu;
                _systemTrayIcon.ContextMenuStrip = menu.InternalObject;
                // Each assignment adds another Opening handler, so setting the same menu again
                // raises the callback more than once per opening.
                _systemTrayIcon.ContextMenuStrip.Opening+=ContextMenuStrip_Opening;

            }
        }
        /// <summary>
        /// Sets the callback object for the <see cref="Melmedex.UI.Toolkit.Interfaces.ISystemTrayIcon">ISystemTrayIcon</see>.
        /// </summary>
        public void SetCallbackObject(Interfaces.ISystemTrayIconCallback obj)
        {
            _callback = obj;
        }
        /// <summary>
        /// Displays a balloon tip in the taskbar.
        /// </summary>
        public void ShowBalloonTip(int timeOut, string tipTittle,
            string tipText, SystemTrayBalloonTipIcon tipIcon)
        {
            // The balloon icon goes through the conversion below, which rejects values outside the
            // four known kinds.
            _systemTrayIcon.ShowBalloonTip(timeOut, 
                tipTittle, tipText, ConvertMelvirenSystemTrayBalloonTipIcon(tipIcon));
        }
        #endregion
        #region protected properties
        /// <summary>
        /// Internal use: Gets the actual SWF SystemTrayIcon object.
        /// </summary>
        public System.Windows.Forms.NotifyIcon InternalObject
        {
            get { return _systemTrayIcon;}
        }
        #endregion
        #region private methods
        /// <summary>
        /// Converts the SystemTrayBalloonTipIcon to the ToolTipIcon.
        /// </summary>
        /// <param name="tipIcon">Icon to display in the tooltip. </param>
        /// <returns>ToolTipIcon.</returns>
        internal static System.Windows.Forms.ToolTipIcon ConvertMelvirenSystemTrayBalloonTipIcon(SystemTrayBalloonTipIcon tipIcon)
        {
            switch (tipIcon)
            {
                case SystemTrayBalloonTipIcon.None:
                    return System.Windows.Forms.ToolTipIcon.None;
                case SystemTrayBalloonTipIcon.Info:
                    return System.Windows.Forms.ToolTipIcon.Info;
                case SystemTrayBalloonTipIcon.Error:
                    return System.Windows.Forms.ToolTipIcon.Error;
                case SystemTrayBalloonTipIcon.Warning:
                    return System.Windows.Forms.ToolTipIcon.Warning;
                default:
                    throw new System.ArgumentException(" Unknown BalloonTip Icon");
            }
        }
        #endregion
        #region protected methods
        /// <summary>
        /// Raises the <see cref="Interfaces.ISystemTrayIconCallback.OnDoubleClick">OnDoubleClick</see> event.
        /// </summary>
        protected void OnDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (null != _callback)
                _callback.OnDoubleClick(UtilityFunctions.MouseFunctions.ConvertSWFMouseEvent(e));
        }
        #endregion

        private void ContextMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_callback != null)
            {
                // The callback gets empty arguments and cannot cancel the opening menu.
                var args = new EventArgs();
                _callback.OnContextMenuOpening(args);
            }
        }
    }
}
