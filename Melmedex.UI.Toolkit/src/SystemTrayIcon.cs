/*
 * Wraps a platform system tray icon that UIFactory creates. Text, visibility, icon, context menu
 * and balloon tips all go through _systemTrayIcon. A private Callback forwards the platform's
 * double-click and context menu opening notifications to private methods, which raise the public
 * events. The constructor registers the callback before it applies the default logo icon through
 * the Icon setter.
 */
#region Using Directives

using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Resources;
using Melmedex.UI.Toolkit.Automation;
using Melmedex.UI.Toolkit.Interfaces.Automation;


using SdkAttribute = Melmedex.Utilities.Sdk.PublishedAttribute;

#endregion

namespace Melmedex.UI.Toolkit
{
    public sealed class SystemTrayIcon
    {
        #region Events

        public event MouseEventDelegate    DoubleClick;
        public event EventDelegate         ContextMenuOpening;

        #endregion


        #region Constructors

        public SystemTrayIcon()
        {
            _systemTrayIcon = UIFactory.newSystemTrayIcon();
            // The callback is registered before any property is set, so notifications reach this
            // instance from the start.
            _systemTrayIcon.SetCallbackObject(new Callback(this));
            
            // This must run after _systemTrayIcon exists, because the Icon setter writes to it.
            SetDefaultIcon();
        }

        #endregion


        #region Public Methods

        public Drawing.Icon Icon
        {
            // The getter maps the platform icon back to its wrapper through Tag. It returns null
            // when no icon is set, or when Tag holds something other than a Drawing.Icon.
            get
            {
                Interfaces.Drawing.IIcon iIcon = _systemTrayIcon.Icon;
                if (iIcon == null) return null;
                return iIcon.Tag as Drawing.Icon;
            }
            set
            {
                // A null value clears the platform icon instead of reading InternalObject.
                if (value == null) _systemTrayIcon.Icon = null;
                else               _systemTrayIcon.Icon = value.InternalObject;
            }
        }

        public string Text
        {
            get
            {
                return _systemTrayIcon.Text;
            }
            set
            {
                _systemTrayIcon.Text = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _systemTrayIcon.Visible;
            }
            set
            {
                _systemTrayIcon.Visible = value;
            }
        }

        /// <summary>
        /// This property has no getter, so the assigned menu cannot be read back through this
        /// class.
        /// </summary>
        public ContextMenu ContextMenu
        {
            set
            {
                _systemTrayIcon.ContextMenu = value.InternalObject;
            }
        }

        /// <summary>
        /// All four arguments are forwarded unchanged to the platform icon.
        /// </summary>
        public void ShowBalloonTip(int timeOut, string tipTittle, string tipText, SystemTrayBalloonTipIcon tipIcon)
        {
            _systemTrayIcon.ShowBalloonTip(timeOut, tipTittle, tipText, tipIcon);
        }

        #endregion


        #region Private Methods

        private void OnDoubleClick(MouseEventArgs args)
        {
            if (DoubleClick != null) DoubleClick(this, args);
        }

        private void OnContextMenuOpening(EventArgs args)
        {
            if (ContextMenuOpening != null) ContextMenuOpening(this, args);
        }
        
        /// <summary>
        /// If the embedded logo is unavailable (null), the icon is left as it was.
        /// </summary>
        private void SetDefaultIcon()
        {
            // Get Melmedex.Logo16 icon
            Drawing.Icon logo = EmbeddedImageAndIconLibrary.MelmedexLogo_16x16_AsIcon;
            if (logo != null) this.Icon = logo;
        }

        #endregion


        #region Private Classes
        /// <summary>
        /// Only the events this class exposes are forwarded. Arguments reach the private raise
        /// methods unchanged.
        /// </summary>
        private class Callback : ISystemTrayIconCallback
        {
            SystemTrayIcon _callback;

            internal Callback(SystemTrayIcon callback)
            {
                _callback = callback;
            }

            public void OnDoubleClick(MouseEventArgs args)
            {
                _callback.OnDoubleClick(args);
            }
            public void OnContextMenuOpening(EventArgs args)
            {
                _callback.OnContextMenuOpening(args);
            }
        }
        #endregion

        #region Private Members
        private Interfaces.ISystemTrayIcon _systemTrayIcon = null;
        #endregion
    }
}
