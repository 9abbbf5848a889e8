/*
 * Native Qt toolbar button that carries a menu. It follows the plain toolbar button's pattern:
 * properties read and write the native object, clicks arrive through a delegate held in a field
 * and go to one handler, and visibility is routed through the parent toolbar. In addition it
 * creates a root Menu at construction, attaches it to the native button and keeps the menu's text
 * equal to the button's text. Explicit disposal disposes that menu before the native button is
 * deleted.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;

namespace Melmedex.UI.Toolkit.QT
{
    public class ToolBarDropDownButton : ToolBarItem, IToolBarDropDownButton
    {
        public ToolBarDropDownButton()
        {
            _pButton = QTC.ToolBarDropDownButton.new_melviren_qt_ToolBarDropDownButton(_deletedDel);
            // Held in a field so the garbage collector keeps the delegate alive while native code
            // holds it.
            _clickEventDel = OnClicked;
            QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setClickEventCallback(_pButton, _clickEventDel);

            // Must follow creation of the native button: CreateRootMenu checks disposal, attaches
            // the menu to _pButton and reads Text from it.
            _rootMenu = CreateRootMenu();

            InitializeDisposableObject();
        }

        #region IToolBarDropDownButton Members

        public string Text
        {
            get
            {
                CheckDisposed();
                var nativeStr = QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_getText(_pButton);
                var str = QT.CustomMarshalers.String.MarshalNativeToManaged(nativeStr) as string;
                QT.CustomMarshalers.String.CleanUpNativeData(nativeStr);
                return str;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setText(_pButton, value);
                // Mirrors the text onto the root menu so both show the same label.
                _rootMenu.Text = value;
            }
        }

        public string ToolTipText
        {
            get
            {
                CheckDisposed();
                var nativeStr = QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_getToolTipText(_pButton);
                var str = QT.CustomMarshalers.String.MarshalNativeToManaged(nativeStr) as string;
                QT.CustomMarshalers.String.CleanUpNativeData(nativeStr);
                return str;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setToolTipText(_pButton, value);
            }
        }

        public override Toolkit.Drawing.Rectangle Bounds
        {
            get
            {
                CheckDisposed();
                Toolkit.Drawing.Rectangle rect;
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_getBounds(_pButton, out rect);
                return rect;
            }
        }

        public bool Visible
        {
            get
            {
                CheckDisposed();
                bool bVisibility;
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_getVisible(_pButton, out bVisibility);
                return bVisibility;
            }
            set
            {
                CheckDisposed();
                // Inside a toolbar the toolbar hides the button by index; with no parent the
                // native button is set directly.
                if (Parent != null)
                {
                    CallbackToParentAndSetVisible(value);
                }
                else
                {
                    QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setVisible(_pButton, value);
                }
            }
        }

        public bool Enabled
        {
            get
            {
                CheckDisposed();
                bool bEnabled;
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_getEnabled(_pButton, out bEnabled);
                return bEnabled;
            }
            set
            {
                CheckDisposed();
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setEnabled(_pButton, value);
            }
        }

        public IFont Font
        {
            get
            {
                return _font;
            }
            set
            {
                // There is no disposed check here; a null or non-Qt font throws ArgumentException.
                var qtFont = value as QT.Drawing.Font;
                if (qtFont == null)
                {
                    throw new System.ArgumentException("Type mismatch. Incorrect Font type.");
                }
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setFont(_pButton, qtFont.InternalObject);

                _font = qtFont;
            }
        }

        public IImage Image
        {
            get
            {
                CheckDisposed();
                return _image;
            }
            set
            {
                CheckDisposed();
                var qtImage = value as QT.Drawing.Image;
                // Unlike ToolBarButton.Image, null is rejected too, so an image once set can only
                // be replaced, not cleared, through this setter.
                if (qtImage == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }

                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setImage(_pButton, qtImage.InternalObject);
                _image = qtImage;
            }
        }

        public ToolBarButtonStyle ButtonStyle
        {
            get
            {
                CheckDisposed();
                return _buttonStyle;
            }
            set
            {
                CheckDisposed();
                _buttonStyle = value;
                int nativeStyle;
                // Same mapping as ToolBarButton: 0 TextOnly, 1 TextBesideIcon, 2 TextUnderIcon, 3
                // IconOnly, and 2 for any other value, while the getter returns the value as
                // stored.
                switch (_buttonStyle)
                {
                    case ToolBarButtonStyle.TextOnly:
                        nativeStyle = 0;
                        break;
                    case ToolBarButtonStyle.TextBesideIcon:
                        nativeStyle = 1;
                        break;
                    case ToolBarButtonStyle.TextUnderIcon:
                        nativeStyle = 2;
                        break;
                    case ToolBarButtonStyle.IconOnly:
                        nativeStyle = 3;
                        break;
                    default:
                        nativeStyle = 2;
                        break;
                }
                QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_setButtonStyle(_pButton, nativeStyle);
            }
        }

        /// <summary>
        /// Setter only; assigning replaces any earlier handler, and null stops click forwarding.
        /// </summary>
        public ToolBarButtonClickEventDelegate ToolBarButtonClickEventDelegate
        {
            set 
            {
                CheckDisposed();
                _ToolBarButtonClickEventDelegate = value;
            }
        }
        /// <summary>
        /// Returns the root menu made in the constructor; the same instance is returned until
        /// explicit disposal sets the field to null.
        /// </summary>
        public Interfaces.IMenu Menu
        {
            get
            {
                CheckDisposed();
                return _rootMenu;
            }
        }

        #endregion

        internal override IntPtr InternalObject
        {
            get
            {
                CheckDisposed();
                return _pButton;
            }
        }

        protected override IntPtr InternalQtDisposableObject
        {
            get { return _pButton; }
        }

        #region Underlying Qt Object Management

        protected override void MarkDisposed()
        {
            _pButton = IntPtr.Zero;
        }

        protected override void Dispose(bool explicitCall)
        {
            if (IsDisposed)
                return;

            if (explicitCall)
            {
                _image = null;

                // The menu is disposed only on an explicit call, and before the native button is
                // deleted.
                _rootMenu.Dispose();
                _rootMenu = null;

                _clickEventDel = null;
                _ToolBarButtonClickEventDelegate = null;
            }

            // The native button is deleted on both paths.
            QTC.ToolBarDropDownButton.delete_melviren_qt_ToolBarDropDownButton(_pButton);
            base.Dispose(explicitCall);
        }

        #endregion

        #region Private Helpers

        protected virtual void OnClicked()
        {
            if (_ToolBarButtonClickEventDelegate != null)
            {
                _ToolBarButtonClickEventDelegate(this, new ToolBarButtonClickEventArgs());
            }
        }

        /// <summary>
        /// Creates the menu, attaches its native object to the button, then copies the current
        /// button text so the two start out equal.
        /// </summary>
        Menu CreateRootMenu()
        {
            CheckDisposed();
            Menu rootMenu = new Menu();
            QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_addMenu(_pButton, rootMenu.InternalObject);
            rootMenu.Text = Text;
            return rootMenu;
        }

        /// <summary>
        /// Callers check Parent first; the repeated check keeps the helper harmless on its own.
        /// </summary>
        void CallbackToParentAndSetVisible(bool visible)
        {
            if (Parent == null)
                return;

            Parent.SetItemVisibility(this, visible);
        }
        
        #endregion

        #region Data

        private IntPtr _pButton;
        private ToolBarButtonStyle _buttonStyle;

        private QT.Drawing.Image _image;
        private QT.Drawing.Font _font;

        private QTC.ToolBarDropDownButton.melviren_qt_ToolBarDropDownButton_clickEvent _clickEventDel;

        private Menu _rootMenu;
        private ToolBarButtonClickEventDelegate _ToolBarButtonClickEventDelegate;

        #endregion
    }
}
