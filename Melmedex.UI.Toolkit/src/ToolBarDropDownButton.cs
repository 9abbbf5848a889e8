/*
 * Wraps a backend drop-down toolbar button made by UIFactory and forwards text, tooltip, enabled,
 * visible, style, font and image straight to it, keeping no copies of its own. The constructor
 * creates the backend object, points its Tag at this wrapper and wraps its menu once. Image reads
 * go back through the backend image's Tag. The ToolBarItem override hands the base class the same
 * backend object.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Toolbar button that opens a menu; it takes no click event, and actions come from ButtonMenu.
    /// </summary>
    [PublishedAttribute]
    public class ToolBarDropDownButton : ToolBarItem
    {
        /// <summary>
        /// Set once in the constructor and never replaced, so every forwarding member can use it
        /// without a null check.
        /// </summary>
        private IToolBarDropDownButton _toolBarButton;
        private Menu _rootMenu;

        [PublishedAttribute]
        public ToolBarDropDownButton()
        {
            this._toolBarButton = UIFactory.newToolBarDropDownButton();
            // Starts with the theme's toolbar font, like ToolBarButton.
            this._toolBarButton.Font = Theme.ToolBarFont.InternalObject;
            // The Tag lets code that holds only the backend button reach this wrapper.
            this._toolBarButton.Tag = this;
            // The menu wrapper is built once around the backend menu, so ButtonMenu always returns
            // the same instance.
            this._rootMenu = new Menu(_toolBarButton.Menu);
        }

        [PublishedAttribute]
        public ToolBarDropDownButton(String text)
            : this()
        {
            // Runs after this() has created the backend button, which the Text setter writes to
            // directly.
            this.Text = text;
        }

        [PublishedAttribute]
        public String Text
        {
            set
            {
                // The wrapper keeps no copy of the text, so get always returns whatever the
                // backend reports.
                this._toolBarButton.Text = value;
            }

            get
            {
                return this._toolBarButton.Text;
            }
        }

        [PublishedAttribute]
        public String ToolTipText
        {
            set
            {
                this._toolBarButton.ToolTipText = value;
            }

            get
            {
                return this._toolBarButton.ToolTipText;
            }
        }

        [PublishedAttribute]
        public bool Enabled
        {
            set
            {
                this._toolBarButton.Enabled = value;
            }

            get
            {
                return this._toolBarButton.Enabled;
            }
        }

        [PublishedAttribute]
        public bool Visible
        {
            set
            {
                this._toolBarButton.Visible = value;
            }

            get
            {
                return this._toolBarButton.Visible;
            }
        }

        [PublishedAttribute]
        public Image Image
        {
            set
            {
                // A null image is not accepted here because InternalImage is read from it
                // directly.
                this._toolBarButton.Image = value.InternalImage;
            }

            get
            {
                // A button with no image reads as null.
                if (this._toolBarButton.Image == null)
                    return null;
                // An image whose Tag is not a toolkit Image also reads as null.
                return this._toolBarButton.Image.Tag as Image;
            }
        }

        [PublishedAttribute]
        public Menu ButtonMenu
        {
            get
            {
                return _rootMenu;
            }
        }

        [PublishedAttribute]
        public ToolBarButtonStyle ButtonStyle
        {
            set
            {
                _toolBarButton.ButtonStyle = value;
            }

            get
            {
                return _toolBarButton.ButtonStyle;
            }
        }

        [PublishedAttribute]
        public Melmedex.UI.Toolkit.Drawing.Font Font
        {
            set
            {
                // As with Image, a null font throws here because InternalObject is read from it
                // directly.
                this._toolBarButton.Font = value.InternalObject;
            }

            get
            {
                // Each read builds a new Font wrapper.
                return new Melmedex.UI.Toolkit.Drawing.Font(this._toolBarButton.Font);
            }
        }

        internal IToolBarDropDownButton InternalObject
        {
            get
            {
                // Hands out the backend button itself, so changes made through it show up in this
                // wrapper's properties.
                return this._toolBarButton;
            }
        }

        internal override IToolBarItem InternalToolBarItem
        {
            get
            {
                // Gives the base class the same object as InternalObject.
                return this.InternalObject;
            }
        }       
    }
}
