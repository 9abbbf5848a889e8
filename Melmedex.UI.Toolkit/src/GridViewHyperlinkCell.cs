/*
 * Read-only text cell that acts as a link. Hovering over the link area swaps the grid cursor to a
 * pointing hand and redraws the text underlined. A left press and a left release both inside that
 * area raise LinkClicked. The hover state is undone on mouse leave and before the cell changes
 * grids, so the changed cursor does not stay on the previous grid.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.Drawing.Imaging;
using Melmedex.Utilities;


namespace Melmedex.UI.Toolkit
{
	/// <summary>
	/// Summary description for GridViewHyperlinkCell.
	/// </summary>
	public class GridViewHyperlinkCell : GridViewTextCell
	{
		private bool _leftMouseButtonDownOnLink;
		private bool _cursorOverridden;

		public GridViewHyperlinkCell()
			: base()
		{
			// ReadOnly is set on the base directly because this class's own setter ignores true.
			base.ReadOnly = true;
			ForeColor = new Melmedex.Utilities.Color(37, 120, 209);
		}

		public GridViewHyperlinkCell(string text)
			: base(text)
		{
			base.ReadOnly = true;
			ForeColor = new Melmedex.Utilities.Color(37, 120, 209);
		}

		public override bool ReadOnly
		{
			get
			{
				return base.ReadOnly;
			}
			// Setting true does nothing and setting false throws, so the cell stays read-only.
			set
			{
				if (!value)
					throw new NotSupportedException("Hyperlink cells cannot be editable");
			}
		}

		/// <summary>
		/// The height is raised to at least Font.Height + 1 per line of rendered text. For example,
		/// two lines with a 13-high font need 28.
		/// </summary>
		public override SizeF GetPreferredClientSize(bool forceUnwrappedText)
		{
			SizeF size = base.GetPreferredClientSize(forceUnwrappedText);
			if (ParentGridView != null)
			{
				int n = RenderedText.Split("\n".ToCharArray()).Length;
				float height = (Font.Height + 1) * n;
				if (height > size.Height)
					size.Height = height;
			}
			return size;
		}

		/// <summary>
		/// The cursor and underline change only when the mouse crosses the link boundary, so
		/// repeated moves over the link don't repaint.
		/// </summary>
		protected override bool OnMouseMove(WorldMouseEventArgs args)
		{
			bool overLink = LinkBounds.Contains(args.Location);

			if (overLink)
			{
				if (!CursorOverridden)
					OverrideCursor();
			}
			else if (!overLink)
			{
				if (CursorOverridden)
					ResetCursor();
			}

			return base.OnMouseMove(args);
		}

		protected override void OnMouseLeave(EventArgs args)
		{
			if (CursorOverridden)
				ResetCursor();
			base.OnMouseLeave(args);
		}

		/// <summary>
		/// Records a left press on the link. OnMouseUp raises the click only if the release is also
		/// on the link, so dragging off before releasing raises nothing.
		/// </summary>
		protected override bool OnMouseDown(WorldMouseEventArgs args)
		{
			base.OnMouseDown(args);
			if (args.Button == MouseButton.Left)
			{
				if (LinkBounds.Contains(args.Location))
					_leftMouseButtonDownOnLink = true;
			}

			return false;
		}

		protected override bool OnMouseUp(WorldMouseEventArgs args)
		{
			base.OnMouseUp(args);

			if (args.Button == MouseButton.Left)
			{
				if (_leftMouseButtonDownOnLink)
				{
					if (LinkBounds.Contains(args.Location))
						OnLinkClicked(new EventArgs());
				}
				// The press flag is cleared on every left release, whether or not the click fired.
				_leftMouseButtonDownOnLink = false;
			}
			return false;
		}

		protected override void OnBeforeParentGridViewChanged(EventArgs args)
		{
			if (CursorOverridden)
				ResetCursor();
			base.OnBeforeParentGridViewChanged(args);
		}

		protected virtual void OnLinkClicked(EventArgs args)
		{
			if (LinkClicked != null)
				LinkClicked(this, args);
		}

		/// <summary>
		/// While hovered, the text is drawn with a temporary underlined font of the same family and
		/// size, which is disposed after drawing.
		/// </summary>
		protected override void DrawText(string text, Font font, Graphics graphics)
		{
			if (CursorOverridden)
			{
				Font underlineFont = new Font(font.FamilyName, font.PointSize, Drawing.FontStyle.Underline);
				base.DrawText(text, underlineFont, graphics);
				underlineFont.Dispose();
			}
			else
				base.DrawText(text, font, graphics);
		}

		#region Private methods and properties

		/// <summary>
		/// The link area is the measured text size placed by TextAlignment within the text bounds,
		/// or within the client bounds when Text is empty, then inflated by 4 on each side. For
		/// example, 50x12 centred text in a 100-wide area at X 0 starts at x 25 and ends up as a
		/// 58x20 rectangle from x 21.
		/// </summary>
		private RectangleF LinkBounds
		{
			get
			{
				#region Calculate the link rectangle

				RectangleF textClientBounds = String.IsNullOrEmpty(Text) ? ClientBounds : TextBounds;
				SizeF textSize = TextSize;

				float x, y;

				switch (TextAlignment)
				{
					case Alignment.TopCenter:
					case Alignment.MiddleCenter:
					case Alignment.BottomCenter:
						x = textClientBounds.X + (textClientBounds.Width - textSize.Width) / 2;
						break;
					case Alignment.TopRight:
					case Alignment.MiddleRight:
					case Alignment.BottomRight:
						x = textClientBounds.Right - textSize.Width;
						break;
					default:
						x = textClientBounds.X;
						break;
				}

				switch (TextAlignment)
				{
					case Alignment.TopLeft:
					case Alignment.TopCenter:
					case Alignment.TopRight:
						y = textClientBounds.Y;
						break;
					case Alignment.BottomLeft:
					case Alignment.BottomCenter:
					case Alignment.BottomRight:
						y = textClientBounds.Bottom - textSize.Height;
						break;
					default:
						y = textClientBounds.Y + (textClientBounds.Height - textSize.Height) / 2;
						break;
				}

				RectangleF linkBounds = new RectangleF(new PointF(x, y), textSize);
				linkBounds.Inflate(4, 4);
				return linkBounds;

				#endregion
			}
		}

		private bool CursorOverridden
		{
			get
			{
				return _cursorOverridden;
			}
		}

		/// <summary>
		/// Both cursor helpers return at once without a parent grid, leaving _cursorOverridden
		/// unchanged.
		/// </summary>
		private void OverrideCursor()
		{
			if (ParentGridView == null)
				return;
			_cursorOverridden = true;
			ParentGridView.Cursor = Cursors.PointingHand;
			MarkCellDirty();
		}
		private void ResetCursor()
		{
			if (ParentGridView == null)
				return;
			_cursorOverridden = false;
			ParentGridView.Cursor = null;
			MarkCellDirty();
		}

		#endregion

		#region Public events

		public event EventDelegate LinkClicked;

		#endregion
	}
}
