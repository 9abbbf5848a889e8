using System;

using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;

    /// <summary>
    /// Represents a clickable entry of a menu.
    /// </summary>
    public class MenuItem : MenuEntity, IMenuItem
    {
        #region Fields

        private SWF.ToolStripMenuItem _menuItem;
        private object _tag;
        private bool _disposed;
        private Image _image;
        private IMenu _owner;
        private IMenuItemCallback _callbackObj;
        private string _uiText;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuItem()
        {
            _menuItem = new SWF.ToolStripMenuItem();
            // The native item points back to this wrapper, as Menu does.
            _menuItem.Tag = this;
            _menuItem.Click += OnClick;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Sets the key combination that clicks the item. It is also registered in the shortcut
        /// table, so modeless dialogs can pass the keys on to the item.
        /// </summary>
        public void SetShortcut(Keys keys)
        {
            SWF.Keys swfKeys = KeyFunctions.ConvertMelvirenKeysToSWFKeys(keys);
            _menuItem.ShortcutKeys = swfKeys;
            // Mono registers the keys of an item in a menu only as the item is added: add it again
            // in its place.
            if (_menuItem.Owner != null)
            {
                _menuItem.Owner.Items.Insert(_menuItem.Owner.Items.IndexOf(_menuItem), _menuItem);
            }
            Application.ShortcutDictionary[swfKeys] = _menuItem;
        }

        /// <summary>
        /// Clicks the item as the user would.
        /// </summary>
        public void PerformClick()
        {
            _menuItem.PerformClick();
        }

        /// <summary>
        /// Sets the callback object that receives the click of the item; null stops it.
        /// </summary>
        public void SetCallbackObject(IMenuItemCallback obj)
        {
            _callbackObj = obj;
        }

        /// <summary>
        /// Disposes the native item.
        /// </summary>
        public void Dispose()
        {
            _menuItem.Dispose();
            _disposed = true;
        }

        /// <summary>
        /// Fires the click event in the callback object.
        /// </summary>
        protected virtual void OnClick(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnMenuItemClick(new MenuItemClickEventArgs());
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// The text of the item. A hidden item keeps its text in UIText (see Menu).
        /// </summary>
        public string Text
        {
            get
            {
                if (UIText != null)
                {
                    return UIText;
                }
                return _menuItem.Text;
            }
            set
            {
                if (UIText != null)
                {
                    UIText = value;
                }
                _menuItem.Text = value;
            }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public IImage Image
        {
            get { return _image; }
            set
            {
                // Null clears the image; an image from another implementation throws.
                Image image = null;
                if (value != null)
                {
                    image = value as Image;
                    if (image == null)
                    {
                        throw new ArgumentException("Type mismatch. Incorrect Image type.");
                    }
                }

                _menuItem.Image = (image == null) ? null : (System.Drawing.Image)image.InternalObject;
                _image = image;
            }
        }

        public bool Enabled
        {
            get { return _menuItem.Enabled; }
            set { _menuItem.Enabled = value; }
        }

        /// <summary>
        /// Reads the item's own visible flag, since the native Visible is false while the menu
        /// is closed.
        /// </summary>
        public bool Visible
        {
            get { return _menuItem.Available; }
            set
            {
                if (value && UIText != null)
                {
                    _menuItem.Text = UIText;
                    UIText = null;
                }
                _menuItem.Available = value;
            }
        }

        public IFont Font
        {
            get { return new Font(_menuItem.Font); }
            set
            {
                Font font = value as Font;
                if (font == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }

                _menuItem.Font = font.InternalObject;
            }
        }

        /// <summary>
        /// The menu that holds the item; set by the menu's entity collection.
        /// </summary>
        public IMenu Owner
        {
            get { return _owner; }
            internal set { _owner = value; }
        }

        public bool Disposed
        {
            get { return _disposed; }
        }

        public bool IsCheckable
        {
            get { return _menuItem.CheckOnClick; }
            set { _menuItem.CheckOnClick = value; }
        }

        public bool Checked
        {
            get { return _menuItem.Checked; }
            set { _menuItem.Checked = value; }
        }

        public Rectangle Bounds
        {
            get { return DrawingFunctions.ConvertSDRectangle(_menuItem.Bounds); }
        }

        internal override SWF.ToolStripItem InternalToolStripItem
        {
            get { return _menuItem; }
        }

        internal string UIText
        {
            get { return _uiText; }
            set { _uiText = value; }
        }

        #endregion Properties
    }
}
