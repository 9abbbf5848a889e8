/*
 * Stores the display text and colors of one toolbox group; the constructor is internal, so groups
 * are created inside the assembly, for example by ToolboxRegistry.GetToolboxGroup. The color
 * setters raise their internal change events only when the new value differs, so listeners redraw
 * only on a real change.
 */
using System;
using Melmedex.Utilities;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Simple container for a toolbox group.
    /// </summary>
    public class ToolboxGroup
    {
        #region Fields

        private string _text;
        private Color _backColor;
        private Color _foreColor;

        #endregion

        #region Constructor

        internal ToolboxGroup(string text)
        {
            _text = text;
            // New groups start with a mid-gray background and black text.
            _backColor = new Color(118, 118, 118);
            _foreColor = Palette.Black;
        }

        #endregion

        #region Public Properties

        public string Text
        {
            get { return _text; }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                // Setting the same color again changes nothing and raises no event.
                if (value != _backColor)
                {
                    _backColor = value;
                    // The event is raised after the field is updated, so handlers reading
                    // BackColor see the new value.
                    if (BackColorChanged != null)
                    {
                        BackColorChanged(this, new EventArgs());
                    }
                }
            }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                // Same rule as BackColor: only a different value is stored and announced.
                if (value != _foreColor)
                {
                    _foreColor = value;
                    if (ForeColorChanged != null)
                    {
                        ForeColorChanged(this, new EventArgs());
                    }
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Fired when the color changes
        /// </summary>
        internal event EventHandler BackColorChanged;

        /// <summary>
        /// Fired when the fore color of this group changes.
        /// </summary>
        internal event EventHandler ForeColorChanged;

        #endregion
    }
}
