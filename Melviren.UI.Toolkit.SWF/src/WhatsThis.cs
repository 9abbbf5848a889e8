/*
 * Provides "What's This?" help, a mode in which the application's messages are intercepted before
 * they reach controls. In this mode the cursor shows which toolkit controls have WhatsThisText,
 * and a left click shows that text in a RichTextToolTip near the cursor. Entering and leaving the
 * mode add and remove one static message filter that is shared by every WhatsThis instance. Show
 * converts a control-relative point to screen coordinates before showing the tooltip. Link clicks
 * in the tooltip go first to the callback object and then to the parent control.
 */
namespace Melmedex.UI.Toolkit.SWF
{
    using A = Melmedex.UI.Toolkit.Interfaces;
    using B = Melmedex.UI.Toolkit.Drawing;
    using S = System.Windows.Forms;
    using SD = System.Drawing;
    using T = Melmedex.UI.Toolkit.SD.UtilityFunctions;

    /// <summary>
    /// A class that offers a "what's this" support with rich-text, inline html, formatting.
    /// </summary>
    public class WhatsThis : A.IWhatsThis
    {
        /// <summary>
        /// Each instance owns one tooltip, whose Tag points back to this object.
        /// </summary>
        private RichTextToolTip _toolTip;
        private A.IWhatsThisCallback _callbackObj;
        private object _tag;
        /// <summary>
        /// Stays null until a Show call succeeds, and Show resets it to null when the parent is not
        /// a Control; Hide and link forwarding both depend on it.
        /// </summary>
        private Control _parentControl;

        /// <summary>
        /// Initializes a new WhatsThis object
        /// </summary>
        public WhatsThis()
        {
            _toolTip = new RichTextToolTip();
            _toolTip.Tag = this;
            _toolTip.LinkClicked += new WhatsThisLinkClickedEventDelegate(OnLinkClicked);
        }

        #region IWhatsThis Members

        /// <summary>
        /// Object that can be used by consumers of this interface. Typically
        /// used to store extra info that helps identify the parent Control.
        /// </summary>
        /// <remarks>
        /// To impelement the property, store a local private variable that is typed
        /// as System.Object.
        /// </remarks>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Shows the WhatsThis text for the specified parent.
        /// </summary>
        /// <param name="text">The string holding the WhatsThis text.</param>
        /// <param name="parent">The parent control.</param>
        /// <param name="pt">The point where the tooltip should be displayed.</param>
        public void Show(string text, A.IControl parent, B.Point pt)
        {
            // The parent must be this library's Control, because its InternalSWFControl supplies
            // the conversion to screen coordinates.
            _parentControl = parent as Control;
            if (_parentControl == null)
            {
                throw new System.ArgumentException("Type mismatch. Incorrect Control type.");
            }

            SD.Point clientPoint = T.DrawingFunctions.ConvertMelvirenPoint(pt);
            // For example, pt (10,20) on a control whose client origin is at screen (300,400)
            // becomes (310,420). The tooltip then centres itself horizontally on that point, 4
            // pixels lower, and is kept inside the working area.
            SD.Point screenPoint = _parentControl.InternalSWFControl.PointToScreen(clientPoint);

            _toolTip.Show(text, _parentControl.InternalSWFControl, screenPoint);
        }

        /// <summary>
        /// Hides the WhatsThis tooltip.
        /// </summary>
        public void Hide()
        {
            // Calling Hide before any successful Show does nothing.
            if (_parentControl == null)
            {
                return;
            }

            // The tooltip closes its form through BeginInvoke, so it is still open when this
            // returns.
            _toolTip.Hide();
        }

        /// <summary>
        /// Sets the callback object.
        /// </summary>
        /// <param name="obj">The callback object.</param>
        public void SetCallbackObject(A.IWhatsThisCallback obj)
        {
            _callbackObj = obj;
        }

        public void EnterWhatsThisMode()
        {
            // The mode is static and covers the whole application, not just this instance's
            // parent.
            EnterWhatsThisMode_Static();
        }

        public void LeaveWhatsThisMode()
        {
            LeaveWhatsThisMode_Static();
        }

        #endregion

        #region Event Handlers

        protected virtual void OnLinkClicked(object sender, WhatsThisLinkClickedEventArgs args)
        {
            // The callback is told first, and the parent control's handler runs after it.
            if (_callbackObj != null)
            {
                _callbackObj.OnLinkClicked(args);
            }

            if (_parentControl != null)
            {
                _parentControl.InternalOnWhatsThisLinkClicked(args);
            }
        }

        #endregion

        #region Internal Static

        internal static void EnterWhatsThisMode_Static()
        {
            // The filter is created on first use, so entering and leaving always pass the same
            // non-null instance to Application.
            CheckForStaticMessageFilter();
            S.Application.AddMessageFilter(_messageFilter);
        }

        internal static void LeaveWhatsThisMode_Static()
        {
            CheckForStaticMessageFilter();
            S.Application.RemoveMessageFilter(_messageFilter);
        }

        #endregion

        #region Private Static

        /// <summary>
        /// Created lazily and shared by every instance; it keeps _curCtrlMouseIsUnder from one mode
        /// entry to the next.
        /// </summary>
        private static MessageFilter _messageFilter;

        private static void CheckForStaticMessageFilter()
        {
            if (_messageFilter == null)
            {
                _messageFilter = new MessageFilter();
            }
        }

        #endregion

        #region MessageFilter Class

        /// <summary>
        /// Returning true swallows a message, so while the mode is active the handled mouse and key
        /// messages never reach the application's controls.
        /// </summary>
        private class MessageFilter : S.IMessageFilter
        {
            private const int WM_NCMOUSEMOVE = 0xa0;
            private const int WM_MOUSEMOVE = 0x0200;
            private const int WM_LBUTTONDOWN = 0x0201;
            private const int WM_LBUTTONUP = 0x0202;
            private const int WM_LBUTTONDBLCLK = 0x0203;
            private const int WM_RBUTTONDOWN = 0x0204;
            private const int WM_MBUTTONDOWN = 0x0207;
            private const int WM_XBUTTONDOWN = 0x020b;
            private const int WM_KEYDOWN = 0x0100;
            private const int WM_SYSKEYDOWN = 0x0104;

            private Control _curCtrlMouseIsUnder;

            public bool PreFilterMessage(ref S.Message m)
            {
                switch (m.Msg)
                {
                    case WM_NCMOUSEMOVE:
                        S.Cursor.Current = S.Cursors.No;
                        return true;

                    case WM_MOUSEMOVE:
                        // Maps the window handle to its WinForms control, and that control's Tag
                        // to the toolkit Control. Only toolkit controls with non-empty
                        // WhatsThisText get the Help cursor and become the click target.
                        S.Control targetControl = S.Control.FromHandle(m.HWnd);
                        if (targetControl != null)
                        {
                            Control control = targetControl.Tag as Control;
                            if (control != null)
                            {
                                if (control.WhatsThisText != null && control.WhatsThisText.Length > 0)
                                {
                                    _curCtrlMouseIsUnder = control;
                                    S.Cursor.Current = S.Cursors.Help;
                                    return true;
                                }
                            }
                        }

                        // Anything else under the pointer clears the target, so a click there
                        // leaves the mode.
                        _curCtrlMouseIsUnder = null;
                        S.Cursor.Current = S.Cursors.No;
                        return true;

                    case WM_LBUTTONDOWN:
                        // Swallowed, so the control under the pointer does not get the click
                        // itself.
                        ShowWhatsThisForControl();
                        return true;

                    case WM_LBUTTONUP:
                    case WM_LBUTTONDBLCLK:
                        S.Cursor.Current = S.Cursors.Help;
                        return true;

                    case WM_RBUTTONDOWN:
                        // Leaves the mode but returns false, so the right-click still reaches the
                        // control, unlike the middle and extra buttons below.
                        WhatsThis.LeaveWhatsThisMode_Static();
                        return false;

                    case WM_MBUTTONDOWN:
                    case WM_XBUTTONDOWN:
                        WhatsThis.LeaveWhatsThisMode_Static();
                        return true;

                    case WM_KEYDOWN:
                    case WM_SYSKEYDOWN:
                        // The low 16 bits of wParam hold the virtual key; every key press is
                        // swallowed while the mode is active, and only Escape ends it.
                        int wparam = m.WParam.ToInt32() & 0xffff;
                        if (wparam == 0x1b) // VK_ESCAPE key
                        {
                            WhatsThis.LeaveWhatsThisMode_Static();
                        }
                        return true;
                }

                // Messages not listed above pass through to the application.
                return false;
            }

            private void ShowWhatsThisForControl()
            {
                // Clicking where no help target is under the pointer ends the mode without showing
                // anything.
                if (_curCtrlMouseIsUnder == null)
                {
                    WhatsThis.LeaveWhatsThisMode_Static();
                    return;
                }

                WhatsThisEventArgs eventArgs = new WhatsThisEventArgs(false);
                // The control's WhatsThis handler may set Cancel. In that case the mode stays
                // active and the Help cursor is kept.
                _curCtrlMouseIsUnder.InternalOnWhatsThis(eventArgs);
                if (eventArgs.Cancel == true) // disallow the enter/leave WhatsThis mode
                {
                    S.Cursor.Current = S.Cursors.Help;
                    return;
                }

                // The mode is left before the tooltip appears, so clicks on the tooltip reach it.
                WhatsThis.LeaveWhatsThisMode_Static();

                // Each click uses a new instance with no callback object, so its link clicks reach
                // only the parent control. The cursor position is converted to the control's
                // client coordinates here, and Show converts it back to screen coordinates.
                WhatsThis whatsThis = new WhatsThis();
                whatsThis.Show(_curCtrlMouseIsUnder.WhatsThisText,
                                    _curCtrlMouseIsUnder,
                                    T.DrawingFunctions.ConvertSDPoint(_curCtrlMouseIsUnder.InternalSWFControl.PointToClient(
                                                                                                    S.Cursor.Position)));
            }
        }

        #endregion
    }
}
