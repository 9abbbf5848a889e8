/*
 * Turns the base Menu into a pop-up context menu by swapping its drop-down for a ContextMenuStrip.
 * The constructor detaches and disposes the menu object the base class created, then points the
 * base item collection at the strip's items and reattaches the same opening, opened and closed
 * handlers to the strip. Text, Enabled, Visible, font and colours are forwarded to the strip. Show
 * places it at the cursor or at given coordinates, and Dispose releases the base menu before the
 * strip.
 */
using System;
using System.Drawing;
using SD = Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.Interfaces;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Base;
namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// Context Menus are non-hierarchical menus which pops up in response to the right-mouse button being pressed over a designated drawing area.
    /// </summary>
    public class ContextMenu : Menu, Interfaces.IContextMenu
    {
        #region Constructor
        public ContextMenu()
        {
            // The handlers must be detached before disposing, so the discarded menu raises nothing
            // into this object.
            _menu.DropDownOpening -= OnOpening;
            _menu.DropDownOpened -= OnOpened;
            _menu.DropDownClosed -= OnClosed;
            _menu.Dispose();
            _menu = null;

            _contextMenu = new ContextMenuStrip();
            _contextMenu.Tag = this;
            // Redirecting _internalItems makes items added through the base class land on the
            // context strip.
            _internalItems = _contextMenu.Items;
            _contextMenu.Opening += OnOpening;
            _contextMenu.Opened += OnOpened;
            _contextMenu.Closed += OnClosed;
        }
        #endregion

        #region IContextMenu Members
        public override string Text
        {
            get
            {
                return _contextMenu.Text;
            }
            set
            {
                _contextMenu.Text = value;
            }
        }

        public override bool Enabled
        {
            get
            {
                return _contextMenu.Enabled;
            }
            set
            {
                _contextMenu.Enabled = value;
            }
        }

        public override bool Visible
        {
            get
            {
                return _contextMenu.Visible;
            }
            set
            {
                _contextMenu.Visible = value;
            }
        }

        public virtual Interfaces.Drawing.IFont Font
        {
            get
            {
                // Each read wraps the strip's font in a new SD.Font object.
                return new SD.Font(_contextMenu.Font);
            }
            set
            {
                SD.Font font = value as SD.Font;
                // A null value also fails this check, so clearing the font throws instead of
                // resetting it.
                if (font == null)
                    throw new ArgumentException("Type mismatch. Incorrect Font type.");
                _contextMenu.Font = font.InternalObject; 
            }
        }

        public virtual Melmedex.Utilities.Color BackColor
        {
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDColor(_contextMenu.BackColor);
            }
            set
            {
                _contextMenu.BackColor = SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenColor(value);
            }
        }

        public virtual Melmedex.Utilities.Color ForeColor
        {
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDColor(_contextMenu.ForeColor);
            }
            set
            {
                _contextMenu.ForeColor = SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenColor(value);
            }
        }

        public void Show()
        {
            // Uses the current cursor position, which is in screen coordinates.
            _contextMenu.Show(System.Windows.Forms.Cursor.Position.X,System.Windows.Forms.Cursor.Position.Y);
        }

        public void Show(Melmedex.UI.Toolkit.Drawing.Point point)
        {
            _contextMenu.Show(point.X, point.Y);
        }

        public void Show(int x, int y)
        {
            _contextMenu.Show(x, y);
        }

        /// <summary>
        /// Base cleanup runs first; the strip is disposed after it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _contextMenu.Dispose();
        }

        public void SetCallbackObject(IContextMenuCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion

        #region Internal Members
        internal ContextMenuStrip InternalObject
        {
            get
            {
                return _contextMenu;
            }
        }
        #endregion

        #region Fields
        private ContextMenuStrip _contextMenu;
        private IContextMenuCallback _callbackObj;
        #endregion
    }
}
