/*
 * Publishes a toolbar button whose properties read and write a backend IToolBarButton from
 * UIFactory. The backend's Tag points back to this wrapper, which is how ToolBarItemCollection
 * turns backend items into wrappers. A backend click arrives through a delegate set in the
 * constructor and is re-raised as ToolBarButtonClick with this wrapper as sender.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public class ToolBarButton : ToolBarItem
    {
        private IToolBarButton _toolBarButton;
        [PublishedAttribute]
        public event ToolBarButtonClickEventDelegate ToolBarButtonClick;

        /// <summary>
        /// Sets the theme's toolbar font, the back-reference Tag and the click delegate. The other
        /// constructors chain here first, so the backend exists before Text or Image is assigned.
        /// </summary>
        [PublishedAttribute]
        public ToolBarButton()
        {
            this._toolBarButton = UIFactory.newToolBarButton();
            this._toolBarButton.Font = Theme.ToolBarFont.InternalObject;
            this._toolBarButton.Tag = this;
            this._toolBarButton.ToolBarButtonClickEventDelegate = new ToolBarButtonClickEventDelegate(internalOnToolBarButtonClick);
        }

        [PublishedAttribute]
        public ToolBarButton(String text)
            : this()
        {
            this.Text = text;
        }

        [PublishedAttribute]
        public ToolBarButton(Image image)
            : this()
        {
            this.Image = image;
        }

        [PublishedAttribute]
        public ToolBarButton(String text, Image image)
            : this()
        {
            this.Text = text;
            this.Image = image;
        }

        [PublishedAttribute]
        public String Text
        {
            set
            {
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
        public bool IsCheckable
        {
            set
            {
                _toolBarButton.IsCheckable = value;
            }

            get
            {
                return _toolBarButton.IsCheckable;
            }
        }

        /// <summary>
        /// Reads and writes the backend's Checked state; IsCheckable is a separate flag.
        /// </summary>
        [PublishedAttribute]
        public bool IsChecked
        {
            set
            {
                _toolBarButton.Checked = value;
            }

            get
            {
                return _toolBarButton.Checked;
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
                // A null image clears the backend image; otherwise InternalImage is read from it
                // directly.
                this._toolBarButton.Image = value == null ? null : value.InternalImage;
            }

            // Returns the wrapper stored in the backend image's Tag. If that Tag is not an Image,
            // the result is null even though a backend image is set.
            get
            {
                if (this._toolBarButton.Image == null)
                    return null;
                return this._toolBarButton.Image.Tag as Image;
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

        /// <summary>
        /// The setter reads value.InternalObject, so null cannot be passed. The getter builds a new
        /// Font wrapper on every read, so two reads are not the same reference.
        /// </summary>
        [PublishedAttribute]
        public Melmedex.UI.Toolkit.Drawing.Font Font
        {
            set
            {
                this._toolBarButton.Font = value.InternalObject;
            }

            get
            {
                return new Melmedex.UI.Toolkit.Drawing.Font(this._toolBarButton.Font);
            }
        }

        internal IToolBarButton InternalObject
        {
            get
            {
                return this._toolBarButton;
            }
        }

        /// <summary>
        /// Lets the base class and the collection reach the backend for Bounds, Dispose and
        /// lookups.
        /// </summary>
        internal override IToolBarItem InternalToolBarItem
        {
            get
            {
                return this.InternalObject;
            }
        }
        /// <summary>
        /// Replaces the backend sender with this wrapper; the event args pass through unchanged.
        /// </summary>
        private void internalOnToolBarButtonClick(Object sender, ToolBarButtonClickEventArgs args)
        {
            if (this.ToolBarButtonClick != null)
                this.ToolBarButtonClick(this, args);
        }
    }
}
