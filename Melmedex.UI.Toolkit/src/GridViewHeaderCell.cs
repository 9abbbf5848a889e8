/*
 * Abstract header cell that paints in a flat or button style and turns mouse input into either
 * resizing or selection. A press inside the region reported by the subclass's InsideResizingRegion
 * sets _resizing, and OnMouseMove then feeds each position to Resize until mouse-up. A press
 * elsewhere either shows the button as pressed or, in multi-select grids, selects the associated
 * cells. The _depressed, _resizing and _cursorChanged flags are shared by these handlers, and
 * mouse leave clears them. Subclasses supply the default text, resize region and behaviour, cursor
 * change and selection.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for GridViewHeaderCell.
	/// </summary>
	internal abstract class GridViewHeaderCell : GridViewTextCell
	{
		private GridViewHeaderStyle _style;
		private bool _depressed;
		protected bool _resizing;
		protected bool _cursorChanged;
		/// <summary>
		/// Applied by the constructor to every new header cell.
		/// </summary>
		internal static Padding DefaultPadding = new Padding(4, 4, 2, 2);

		#region Constructor

		public GridViewHeaderCell()
		{
			this.BackColor = new Melmedex.Utilities.Color(0xE5, 0xE5, 0xE5);
			UseEllipsis = false;
			Padding = DefaultPadding;
		}

		#endregion


		#region Public properties
		public GridViewHeaderStyle HeaderStyle
		{
			get
			{
				return _style;
			}
			set
			{
				// Equal values return early so the back colour is not reassigned; Button style
				// uses a darker grey than the flat default set in the constructor.
				if (value == HeaderStyle)
					return;

				_style = value;
				if (_style == GridViewHeaderStyle.Button)
					BackColor = new Melmedex.Utilities.Color(0xD4, 0xD0, 0xC8);
				else
					BackColor = new Melmedex.Utilities.Color(0xE5, 0xE5, 0xE5);
			}
		}

		/// <summary>
		/// Header cells are never selectable themselves; pressing a flat header selects its
		/// associated cells instead (see OnMouseDown).
		/// </summary>
		protected internal override bool IsSelectable
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Measures Text, or the subclass default text when Text is null or empty, with the grid's
		/// font metrics. Without a parent grid it returns an empty size; the FontMetrics object is
		/// disposed before returning.
		/// </summary>
		public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
		{
			if (ParentGridView == null)
				return SizeF.Empty;

			String text = Text;
			if (text == null || text.Length == 0)
				text = GetDefaultTextValue();

			FontMetrics fontMetrics = new FontMetrics(ParentGridView);
			fontMetrics.UseGdiOnSwf = true;

			SizeF size = fontMetrics.MeasureString(text, Font);
			fontMetrics.Dispose();
			return size;
		}

		#endregion

		#region Protected overridables
		/// <summary>
		/// The text area is the client bounds narrowed on the image's side by the image width plus
		/// a 5-unit gap. For example, client X 0 and width 100 with a 16-wide image on the left
		/// give x 21 and width 79. Any other position, or no image, keeps the client bounds.
		/// </summary>
		protected internal override RectangleF TextBounds
		{
			get
			{
				RectangleF clientBounds = ClientBounds;
				SizeF imageSize = ImageSize;

				float y = clientBounds.Y;
				float height = clientBounds.Height;

				float x = clientBounds.X;
				float width = clientBounds.Width;

				if (Image != null)
				{
					switch (RelativeImagePosition)
					{
						case ImagePosition.Left:
							x = clientBounds.Left + imageSize.Width + 5;
							width = clientBounds.Right - x;
							break;
						case ImagePosition.Right:
							width = clientBounds.Width - (imageSize.Width + 5);
							x = clientBounds.Left;
							break;
					}
				}

				return new RectangleF(x, y, width, height);
			}
		}

		/// <summary>
		/// Empty text falls back to the subclass default before the flat or button painter is
		/// chosen.
		/// </summary>
		protected override void OnPaint(Graphics graphics)
		{
			string text = Text;

			if (text.Length == 0)
				text = GetDefaultTextValue();

			if (HeaderStyle != GridViewHeaderStyle.Button)
				OnPaint_Flat(text, graphics);
			else
				OnPaint_Button(text, graphics);
		}

		/// <summary>
		/// Resizing takes priority: a press in the resize region only sets _resizing, so the button
		/// is not pressed and no cells are selected. Selection happens only for flat headers in
		/// multi-select grids, and only on left or right presses. The method always returns false.
		/// </summary>
		protected override bool OnMouseDown(WorldMouseEventArgs args)
		{
			base.OnMouseDown(args);

			if (InsideResizingRegion(args.Location))
				_resizing = true;
			else
			{
				if (HeaderStyle == GridViewHeaderStyle.Button)
				{
					_depressed = true;
					MarkCellDirty();
				}
				else
				{
					if (ParentGridView.MultiSelect)
					{
						if (args.Button == MouseButton.Left || args.Button == MouseButton.Right)
							SelectAssociatedCells(args.MouseEventArgs, true);
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Mouse-up ends a resize or, if the button was pressed, releases it and marks the cell
		/// dirty so it repaints raised.
		/// </summary>
		protected override bool OnMouseUp(WorldMouseEventArgs args)
		{
			base.OnMouseUp(args);

			if (_resizing)
				_resizing = false;
			else if (_depressed)
			{
				_depressed = false;
				MarkCellDirty();
			}

			return false;
		}

		/// <summary>
		/// Leaving the cell releases the pressed look. When _cursorChanged is set, it also ends any
		/// resize and resets the cursor, so a drag that leaves the cell stops resizing.
		/// </summary>
		protected override void OnMouseLeave(EventArgs args)
		{
			base.OnMouseLeave(args);
			if (_depressed)
			{
				_depressed = false;
				MarkCellDirty();
			}
			if (_cursorChanged)
			{
				_resizing = false;
				ResetCursor();
			}
		}

		protected override bool OnMouseMove(WorldMouseEventArgs args)
		{
			base.OnMouseMove(args);
			// While resizing, each move goes to the subclass Resize, any exception it throws is
			// swallowed, and true reports the move as handled. Otherwise the cursor is changed
			// inside the resize region and reset once the mouse moves out of it.
			if (_resizing)
			{
				try
				{
					Resize(args.Location);
				}
				catch { } // Bad management, but should be sufficient
				return true;
			}
			else if (InsideResizingRegion(args.Location))
				ChangeCursor();
			else if (_cursorChanged)
				ResetCursor();
			return false;
		}

		/// <summary>
		/// A double-click in the resize region sizes the header to its contents instead of going to
		/// the base handler.
		/// </summary>
		protected override bool OnMouseDoubleClick(WorldMouseEventArgs args)
		{
			if (InsideResizingRegion(args.Location))
			{
				ResizeToContents();
				return true;
			}
			return base.OnMouseDoubleClick(args);
		}

		#endregion

		#region Private utility methods

		protected virtual void OnPaint_Flat(string text, Graphics graphics)
		{
			DrawText(text, Font, graphics);
		}

		protected abstract string GetDefaultTextValue();

		protected abstract bool ParentIsSelected
		{
			get;
		}

		protected abstract bool InsideResizingRegion(PointF point);

		/// <summary>
		/// Sets the grid cursor to null and clears _cursorChanged, which OnMouseLeave and
		/// OnMouseMove test before resetting.
		/// </summary>
		private void ResetCursor()
		{
			ParentGridView.Cursor = null;
			_cursorChanged = false;
		}

		protected abstract void Resize(PointF curCursorLoc);

		protected abstract void ResizeToContents();

		protected abstract void ChangeCursor();

		protected abstract void SelectAssociatedCells(MouseEventArgs args, bool respectClickBehaviorSettings);

		protected abstract void SelectAssociatedCells(MouseButton button, bool ctrlKeyPressed, bool shiftKeyPressed);

		/// <summary>
		/// The raised look draws white lines along the left and top edges, one unit inside the
		/// bounds, then the text in the bounds. The pressed look omits these lines and shifts the
		/// text one unit right and down.
		/// </summary>
		private void OnPaint_Button(string text, Graphics graphics)
		{
			PointF pnt;
			RectangleF rect;

			if (!_depressed)
			{
				// Draw the highlight
				graphics.DrawLine(Pens.White, Bounds.Left + 1, Bounds.Top + 1, Bounds.Left + 1, Bounds.Bottom - 1);
				graphics.DrawLine(Pens.White, Bounds.Left + 1, Bounds.Top + 1, Bounds.Right - 1, Bounds.Top + 1);

				// Draw text
				graphics.DrawText(Pens.Black, Font, Bounds, text);
			}
			else
			{
				// Draw text pressed down
				pnt = PointF.Offset(Bounds.Location, 1, 1);
				rect = new RectangleF(pnt, Bounds.Size);
				graphics.DrawText(Pens.Black, Font, rect, text);
			}
		}
		#endregion

	}
}
