/*
 * A grid cell drawn as a 13×13 check box or radio button with optional text to its right. It
 * toggles its Checked value on an unmodified left click inside the box or on the Space key.
 * Toggling first checks read-only state, then raises Toggled and passes an after-edit event to the
 * parent grid view, reverting the value if CancelEdit comes back set. The box is centred in the
 * cell, moved left by half the text width plus padding when text exists so box and text centre
 * together, and clamped to the cell's top-left corner.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class GridViewCheckBoxCell : GridViewCell
    {
        private bool _checked;
        private CheckBoxCellRenderStyle _renderStyle;
        static int CHECK_BOX_HEIGHT = 13;
        static int CHECK_BOX_WIDTH = 13;
        protected const int PADDING_BETWEEN_TEXT_AND_CHECKBOX = 6;

        internal static Padding DefaultPadding = new Padding(3, 3, 3, 3);

        public enum CheckBoxCellRenderStyle
        {
            Standard,
            RadioButton
        }

        public GridViewCheckBoxCell()
        {
            this.Padding = DefaultPadding;
        }

        public event EventDelegate Toggled;

        /// <summary>
        /// Whether or not the CheckBoxCell is checked (the default is false)
        /// </summary>
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // The cell is marked dirty only when the value actually changes.
                if (value != this.Checked)
                {
                    _checked = value;
                    this.MarkCellDirty();
                }
            }
        }

        public CheckBoxCellRenderStyle RenderStyle
        {
            get { return _renderStyle; }
            set
            {
                if (value != this.RenderStyle)
                {
                    _renderStyle = value;
                    this.MarkCellDirty(false);
                }
            }
        }

        protected internal override bool IsSelectable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Example: text measuring 50×16 gives width 13+6+50=69 and height max(13, 16)=16; with no
        /// text the size is 13×13.
        /// </summary>
        public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
        {            
            float width = CHECK_BOX_WIDTH;
            float height = CHECK_BOX_HEIGHT;

            if (!string.IsNullOrEmpty(this.Text))
            {
                SizeF textSize = this.TextSize;

                width += PADDING_BETWEEN_TEXT_AND_CHECKBOX + textSize.Width;

                if (height < textSize.Height)
                {
                    height = textSize.Height;
                }
            }

            return new SizeF(width, height);
        }

        protected override bool OnMouseDown(WorldMouseEventArgs args)
        {
            base.OnMouseDown(args);

            // Only a left click with no modifier keys inside the box toggles, and an unselected
            // cell is selected first. The method returns false whether or not it toggled.
            if (args.Button == MouseButton.Left)
            {
                if (args.MouseEventArgs.Modifiers == Keys.None)
                {
                    if (this.CheckBoxBounds.Contains(args.Location))
                    {
                        if (!this.Selected)
                        {
                            this.Select();
                        }
                        
                        this.ToggleCheckedValue();
                    }
                }
            }
              
            return false;
        }

        protected override void OnPaint(Graphics graphics)
        {
            base.OnPaint(graphics);

            if (this.RenderStyle == CheckBoxCellRenderStyle.RadioButton)
            {
                this.RenderAsRadioButton(graphics);
            }
            else
            {
                this.RenderAsCheckBox(graphics);
            }

            this.DrawText(graphics);
        }

        protected override bool OnKeyDown(KeyEventArgs args)
        {
            base.OnKeyDown(args);

            // Space toggles and reports the key as handled, even when a read-only cell only shows
            // its message; other keys return false.
            if (args.KeyCode == Keys.Space)
            {
                this.ToggleCheckedValue();
                return true;
            }

            return false;
        }

        protected virtual void OnToggled()
        {
            if (Toggled != null)
            {
                Toggled(this, new EventArgs());
            }
            
            // Built with EndEditReason.Unknown, so the event's EditReason is Unknown.
            GridViewCellEditEventArgs gvcea = new GridViewAfterCellEditEventArgs(this, this.Checked, Melmedex.UI.Toolkit.InPlaceEditing.EditEngine.EndEditReason.Unknown);

            if (ParentGridView != null) ParentGridView.ProcessAfterCellEdit(gvcea);

            if (gvcea.CancelEdit)
            {
                // Revert the checkbox to its previous state.
                Checked = !Checked;
            }
        }

        private void ToggleCheckedValue()
        {
            // A read-only cell keeps its value; a warning box appears only when
            // ReadOnlyClickedText is non-empty.
            if (this.ReadOnly)
            {
                if (!string.IsNullOrEmpty(this.ReadOnlyClickedText))
                    MessageBox.Show((Window)null, this.ReadOnlyClickedText, "Melmedex Workbench", MessageBoxType.Warning, MessageBoxButtons.OK);
            }
            else
            {
                this.Checked = !this.Checked;
                this.OnToggled();
            }
        }
        
        private RectangleF CheckBoxBounds
        {
            get
            {
                RectangleF bounds = this.Bounds;

                // Bounds are rounded to integers, so the centring below uses integer division.
                // Example: bounds (10, 20, 100, 30) give x = 10 + 87/2 = 53 and y = 20 + 17/2 =
                // 28. With text 40 wide, x becomes 53 − (40+6)/2 = 30.
                int bX = (int)System.Math.Round(bounds.X, 0);
                int bY = (int)System.Math.Round(bounds.Y, 0);
                int bW = (int)System.Math.Round(bounds.Width, 0);
                int bH = (int)System.Math.Round(bounds.Height, 0);

                float x = bX + (bW - CHECK_BOX_WIDTH) / 2;
                float y = bY + (bH - CHECK_BOX_HEIGHT) / 2;

                if ( !string.IsNullOrEmpty(Text) )
                {
                    x -= (this.TextSize.Width + PADDING_BETWEEN_TEXT_AND_CHECKBOX) / 2;
                }

                if ( x < bounds.X )
                {
                    x = bounds.X;
                }

                if (y < bounds.Y)
                {
                    y = bounds.Y;
                }

                return new RectangleF(x, y, CHECK_BOX_WIDTH, CHECK_BOX_HEIGHT);
            }
        }

        private void RenderAsCheckBox(Graphics graphics)
        {
            RectangleF bounds = this.CheckBoxBounds;
            // The box location is truncated to whole pixels, and the last argument is !ReadOnly.
            ClassicTheme.DrawCheckBox(graphics, Point.Truncate(bounds.Location), this.Checked ? CheckState.Checked : CheckState.Unchecked, !this.ReadOnly);
        }

        private void RenderAsRadioButton(Graphics graphics)
        {
            RectangleF bounds = this. CheckBoxBounds;
            // The radio button's location is rounded up with Ceiling, unlike the check box's
            // truncation.
            ClassicTheme.DrawRadioButton(graphics, Melmedex.UI.Toolkit.Drawing.Point.Ceiling(bounds.Location), this.Checked, !this.ReadOnly);
        }

        private void DrawText(Graphics graphics)
        {
            if (string.IsNullOrEmpty(this.Text))
            {
                return;
            }

            RectangleF textBounds = this.TextBounds;

            // Text is not drawn when the computed text area has no positive width or height.
            if ( textBounds.Width <= 0 || textBounds.Height <= 0)
            {
                return;
            }
            
            StringFormat sf = new StringFormat();
            
            sf.VerticalAlignment = StringAlignment.Center;
            sf.HorizontalAlignment = StringAlignment.Near;

            Pen pen = new Pen(this.ForeColor);
            
            // Text is shortened with an ellipsis to the text-bounds width; the StringFormat and
            // pen are disposed after drawing.
            string drawText = graphics.GetStringWithEllipsis(Text, Font, textBounds.Width);
            graphics.DrawText(pen, this.Font, this.TextBounds, sf, drawText);

            sf.Dispose();
            pen.Dispose();
        }

        private RectangleF TextBounds
        {
            get
            {
                RectangleF bounds = this.Bounds;
                RectangleF checkBoxBounds = this.CheckBoxBounds;
                SizeF sz = TextSize;

                float y = bounds.Top;
                float h = bounds.Height;

                // Text starts 6 units right of the box and spans the full cell height, with its
                // width set to the measured text width.
                float x = checkBoxBounds.Right + PADDING_BETWEEN_TEXT_AND_CHECKBOX;
                float w = TextSize.Width;

                return new RectangleF(x, y, w, h);
            }
        }
    }
}
