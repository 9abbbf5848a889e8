using System;

using Melmedex.Utilities;
using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SWF
{
    using SWF = System.Windows.Forms;

    /// <summary>
    /// Represents a menu in a menu bar.
    /// </summary>
    public class Menu : MenuEntity, IMenu
	{
        #region Fields (8)

        // Protected Fields (2) 

        protected SWF.ToolStripDropDownItem _menu;

        // Private Fields (6) 

        private MenuEntityCollection _menuItems;
        private object _tag;
        private bool _disposed;
        private Image _image;
        private IMenuCallback _callbackObj;

        protected SWF.ToolStripItemCollection _internalItems;

        private string _uiText;

        #endregion Fields 

        #region Constructors (2)

        // Public Constructors (1) 

        /// <summary>
        /// Constructor.
        /// </summary>
        public Menu()
        {
            _menu = new SWF.ToolStripMenuItem();
            // The native item points back to this wrapper so code holding only the ToolStripItem
            // can find it. The internal constructor does not set this.
            _menu.Tag = this;
            _internalItems = _menu.DropDownItems;
            // Created after _internalItems because the collection is given this menu, which
            // exposes those items.
            _menuItems = new MenuEntityCollection(this);

            _menu.DropDownOpening += OnOpening;
            _menu.DropDownOpened += OnOpened;
            _menu.DropDownClosed += OnClosed;
        }

		// Internal Constructors (1) 

        internal Menu(SWF.ToolStripDropDownItem item)
        {
            // Wraps an existing item, which keeps its own Tag.
            _menu = item;
            _internalItems = item.DropDownItems;
            _menuItems = new MenuEntityCollection(this);

			_menu.DropDownOpening += OnOpening;
            _menu.DropDownOpened += OnOpened;
            _menu.DropDownClosed += OnClosed;
        }

        #endregion Constructors 

        #region Methods (6) 

        // Public Methods (2) 

        /// <summary>
        /// Sets the callback object.
        /// </summary>
        /// <param name="obj">The call back object which inherits IMenuCallback.</param>
        public void SetCallbackObject(IMenuCallback obj)
        {
            _callbackObj = obj;
        }

        /// <summary>
        /// Disposes the menu only if not previously disposed.
        /// </summary>
        public virtual void Dispose()
        {
            // Not guarded by _disposed, so calling Dispose again disposes the item again.
            if (_menu != null)
            {
                _menu.Dispose();
            }

            _disposed = true;
        }

        // Protected Methods (3) 

        /// <summary>
        /// Fires opening event in the callback object.
        /// </summary>
        /// <param name="sender">Object firing the event.</param>
        /// <param name="e">Additional information about the event.</param>
        protected void OnOpening(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnOpening(new EventArgs());
            }
        }

        /// <summary>
        /// Fires opened event in the callback object.
        /// </summary>
        /// <param name="sender">Object firing the event.</param>
        /// <param name="e">Additional information about the event.</param>
        protected void OnOpened(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnOpened(new EventArgs());
            }

            // Runs after the callback, so entries hidden by the callback get shortened as well.
            ResizeInvisibleMenuEntities();
        }

        /// <summary>
        /// Fires closed event in the callback object.
        /// </summary>
        /// <param name="sender">Object firing the event.</param>
        /// <param name="e">Additional information about the event.</param>
        protected virtual void OnClosed(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnClosed(new EventArgs());
            }
        }

        // Private Methods (1) 

        /// <summary>
        /// Resize the text of the invisible items to reduce them when dropped down.
        /// </summary>
        private void ResizeInvisibleMenuEntities()
        {
            for (int i = 0; i < _menuItems.Count; i++)
            {
                MenuItem item = _menuItems[i] as MenuItem;
                if (item != null)
                {
                    if (!item.Visible)
                    {
                        string text = item.Text;
                        // A hidden item's text is swapped for a short placeholder so it does not
                        // widen the dropped-down menu. The real text is kept in UIText, and the
                        // Text getter returns it.
                        item.Text = "NULL";
                        item.UIText = text;
                    }
                }
                else
                {
                    Menu menu = _menuItems[i] as Menu;
                    if (menu != null)
                    {
                        if (!menu.Visible)
                        {
                            string text = menu.Text;
                            menu.Text = "NULL";
                            menu.UIText = text;
                        }
                    }
                }
            }
        }

        #endregion Methods 

        #region Properties (14)

        // Public Properties (11) 

        /// <summary>
        /// The text associated with the <see cref="Menu"/>.
        /// </summary>
        public virtual string Text
        {
            get
            {
                // While a stored text exists, it is what callers see, not the placeholder.
                if (UIText != null)
                {
                    return UIText;
                }
                return _menu.Text;
            }
            set
            {
                // Setting text on a hidden entry also writes it to the native item, replacing the
                // placeholder. UIText keeps the value until the entry is shown.
                if (UIText != null)
                {
                    UIText = value;
                }
                _menu.Text = value;
            }
        }

        /// <summary>
        /// Clients can store instance information inside the Tag property.
        /// <see cref="System.Windows.Forms.ToolStripMenuItem.Tag"/>.
        /// </summary>
        public object Tag 
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Specifies whether the <see cref="Menu"/> is enabled for use.
        /// <see cref="ToolStripMenuItem.Enabled"/>.
        /// </summary>
        public virtual bool Enabled
        {
            get { return _menu.Enabled; }
            set { _menu.Enabled = value; }
        }

        /// <summary>
        /// Determines whether the menu should be painted on the screen.
        /// <see cref="ToolStripMenuItem.Visible"/>.
        /// </summary>
        public virtual bool Visible
        {
            get { return _menu.Visible; }
            set 
            {
                // Making the entry visible puts the stored text back and clears it. Hiding it
                // stores nothing until the next drop-down opens.
                if (value && UIText != null)
                {
                    _menu.Text = UIText;
                    UIText = null;
                }
                _menu.Visible = value;
            }
        }

        /// <summary>
        /// Font used when displaying menu text.
        /// <see cref="ToolStripMenuItem.Font"/>.
        /// </summary>
        public virtual IFont Font 
        {
            // Each read wraps the current native font in a new wrapper object.
            get { return new Font(_menu.Font); }
            set 
            {
                Font font = value as Font;
                if (font == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                }

                _menu.Font = font.InternalObject;
            }
        }

        /// <summary>
        /// Background color of the menu item.
        /// <see cref="ToolStripMenuItem.BackColor"/>.
        /// </summary>
        public virtual Color BackColor 
        {
            get { return DrawingFunctions.ConvertSDColor(_menu.BackColor); }
            set { _menu.BackColor = DrawingFunctions.ConvertMelvirenColor(value); }
        }

        /// <summary>
        /// Text foreground color of the menu item.
        /// <see cref="System.Windows.Forms.ToolStripMenuItem.ForeColor"/>.
        /// </summary>
        public virtual Color ForeColor 
        {
            get { return DrawingFunctions.ConvertSDColor(_menu.ForeColor); }
            set { _menu.ForeColor = DrawingFunctions.ConvertMelvirenColor(value); }
        }

        /// <summary>
        /// Image displayed in the menu item.
        /// <see cref="ToolStripMenuItem.Image"/>.
        /// </summary>
        public IImage Image
        {
            get { return _image; }
            set 
            {
                Image image = value as Image;
                // Null clears the image; an image from another implementation throws, and the
                // previous image is kept.
                if (image == null && value != null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Image type.");
                }

                _menu.Image = (image == null) ? null : (System.Drawing.Image)image.InternalObject;
                _image = image;

                // Without a transparent color, the native item keeps its existing
                // ImageTransparentColor.
                if (_image != null && _image.TransparentColor != null)
                {
                    _menu.ImageTransparentColor =
                        System.Drawing.Color.FromArgb(
                            (int)_image.TransparentColor.Alpha, 
                            (int)_image.TransparentColor.Red,
                            (int)_image.TransparentColor.Green, 
                            (int)_image.TransparentColor.Blue);
                }
            }
        }

        /// <summary>
        /// Gets a menu entity collection of this menu's items.
        /// </summary>
        public IMenuEntityCollection Items
        {
            get { return _menuItems; }
        }

        /// <summary>
        /// True if the menu has been disposed; false otherwise.
        /// </summary>
        public bool Disposed 
        {
            get { return _disposed; }
        }

        /// <summary>
        /// The bounds of the menu item including children.
        /// <see cref="ToolStripMenuItem.Bounds"/>.
        /// </summary>
        public Rectangle Bounds
        {
            get { return DrawingFunctions.ConvertSDRectangle(_menu.Bounds); }
        }

        /// <summary>
        /// Gets the selected menu item, null returned if none of their children are selected.
        /// </summary>
        public IMenuEntity SelectedItem
        {
            get
            {
                IMenuEntity item = null;
                foreach (IMenuEntity subItem in Items)
                {
                    MenuEntity menuItem = subItem as MenuEntity;
					// Entries that are not MenuEntity are skipped; the first selected child wins,
					// and null means none is selected.
					if (menuItem != null && menuItem.InternalToolStripItem.Selected)
                    {
						item = subItem;
                        break;
                    }
                }
                return item;
            }
        }

        // Internal Properties (3) 

        internal override SWF.ToolStripItem InternalToolStripItem
        {
            get { return _menu; }
        }

        internal SWF.ToolStripItemCollection InternalToolStripItemCollection
        {
            get { return _internalItems; }
        }

        internal string UIText
        {
            get { return _uiText; }
            set { _uiText = value; }
        }

        #endregion Properties 
	}
}
