/*
 * Adapts a BasicButton to sit inside a grid cell. The button calls back through IBasicButtonHost
 * for its control, font, location and invalidation, and each answer comes from ParentGridViewCell,
 * which GridViewButtonCollection.Add sets. While the button belongs to no cell, the host members
 * return null or the origin, and dirty marking is skipped.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.ReUsableWidgets;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// One button of a GridViewButtonCell. The cell places it and forwards mouse and paint to it;
    /// Click is raised with the button itself as sender.
    /// </summary>
    public class GridViewButton : BasicButton.IBasicButtonHost
    {
        private readonly BasicButton _button;
        private string _toolTipText = string.Empty;

        public event EventDelegate Click;

        public GridViewButton()
        {
            _button = new BasicButton(this);
            _button.ForceIntegerDrawingForImage = true;
        }

        public GridViewButtonCell ParentGridViewCell { get; internal set; }

        public string Text { get { return _button.Text; } set { _button.Text = value; } }

        public Image Image { get { return _button.Image; } set { _button.Image = value; } }

        /// <summary>
        /// Null is stored as an empty string, as in GridViewProgressBarCell.ButtonToolTipText.
        /// </summary>
        public string ToolTipText { get { return _toolTipText; } set { _toolTipText = value ?? string.Empty; } }

        /// <summary>
        /// Setting Enabled marks the owning cell dirty, while Visible only forwards the value to
        /// the BasicButton.
        /// </summary>
        public bool Enabled { get { return _button.Enabled; } set { _button.Enabled = value; MarkButtonBoundsDirty(); } }

        public bool Visible { get { return _button.Visible; } set { _button.Visible = value; } }

        public RectangleF Bounds { get { return _button.Bounds; } }

        internal BasicButton Button { get { return _button; } }

        private void MarkButtonBoundsDirty()
        {
            if (ParentGridViewCell != null)
                ParentGridViewCell.MarkCellDirty();
        }

        Control BasicButton.IBasicButtonHost.Control
        {
            // The owning grid view serves as the button's control. It is null while the button
            // belongs to no cell.
            get { return ParentGridViewCell == null ? null : ParentGridViewCell.ParentGridView; }
        }

        Font BasicButton.IBasicButtonHost.Font
        {
            get { return ParentGridViewCell == null ? null : ParentGridViewCell.Font; }
        }

        PointF BasicButton.IBasicButtonHost.ButtonLocation
        {
            // The cell computes the location each time it is asked, so the result follows the
            // current cell bounds and which sibling buttons are visible.
            get { return ParentGridViewCell == null ? new PointF(0, 0) : ParentGridViewCell.GetButtonLocation(this); }
        }

        void BasicButton.IBasicButtonHost.MarkButtonBoundsDirty()
        {
            MarkButtonBoundsDirty();
        }

        void BasicButton.IBasicButtonHost.MarkButtonSizeChanged()
        {
            // A size change invalidates the cell's cached size, because the cell's preferred width
            // includes its buttons.
            if (ParentGridViewCell != null)
                ParentGridViewCell.MarkCachedSizeInvalid();
        }

        void BasicButton.IBasicButtonHost.OnButtonClick(EventArgs args)
        {
            // The sender is this wrapper, not the inner BasicButton, so handlers can compare it
            // with entries of Buttons.
            if (Click != null)
                Click(this, args);
        }
    }
}
