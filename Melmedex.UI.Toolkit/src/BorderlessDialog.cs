/*
 * Builds a borderless dialog whose content sits in the middle cell of a 3x3 TableLayoutPanel,
 * while each of the eight surrounding cells holds a Resizer strip BORDER_THICKNESS pixels thick. A
 * strip starts a drag on mouse down only when the dialog's Resizable flags allow its edge, then on
 * every mouse move passes the global pointer position to DoRelocationAndResize, which rewrites the
 * dialog's Bounds while keeping MIN_WIDTH and MIN_HEIGHT. Mouse up ends the drag. Changing
 * Resizable re-runs each strip's SetCursor so the cursor shapes follow the allowed directions, and
 * OnSizeChanged keeps the table sized to the dialog.
 */
namespace Melmedex.UI.Toolkit
{
	public class BorderlessDialog : Dialog
	{
		/// <summary>
		/// Providing something to resize with the mouse makes the most sense for an Melmedex UI Toolkit-based implementation.  However,
		/// Microsoft's WPF library notes that a WPF-based BorderlessDialog isn't resizable with the mouse, but it's
		/// recommended that the size button be enabled and used for furhter resizing.  The only way windows with no edges can
		/// be resized in WPF is programatically and Microsoft recommends against doing this.  Looks like the Toolkit is following
		/// the WPF models for resizing anyway, so this may actually be correct.  Regardless, this value allows giving some --
		/// or no -- resizing functionality to a borderless Window.
		/// </summary>
		[System.Flags]
		public enum ResizeDirections
		{
			/// <summary>
			/// Don't allow resizing.
			/// </summary>
			None = 0x0,

			/// <summary>
			/// Allow moving the left border to perform horizontal resizing.
			/// </summary>
			Left = 0x1,

			/// <summary>
			/// Allow moving the right border to perform horizontal resizing.
			/// </summary>
			Right = 0x2,

			/// <summary>
			/// Allow moving the left or right borders to perform horizontal resizing.
			/// </summary>
			Horizontal = Left | Right,

			/// <summary>
			/// Allow moving the top border to perform vertical resizing.
			/// </summary>
			Top = 0x4,

			/// <summary>
			/// Allow moving the bottom border to perform vertical resizing.
			/// </summary>
			Bottom = 0x8,

			/// <summary>
			/// Allow moving the top or bottom borders to perform vertical resizing.
			/// </summary>
			Vertical = Top | Bottom,

			/// <summary>
			/// Allow moving any border to perform resizing.
			/// </summary>
			All = Left | Right | Top | Bottom
		};

		/* NOT EXPORTED
		 * 
		 * This is used to prevent state information from leaking between the BorderlessDialog and the
		 * various Resizer instances.
		 */
		private abstract class Resizer : UserControl
		{
			/// <summary>
			/// Set on mouse down only if CanResize is true, and cleared on every mouse up; each
			/// subclass's OnMouseMove resizes only while it is set, so moving over a strip without
			/// pressing does nothing.
			/// </summary>
			protected bool _resizing;
			protected BorderlessDialog _parentDialog;

			protected abstract bool CanResize
			{
				get;
			}

			/// <summary>
			/// Called from the base constructor and again by UpdateCursors; each override picks a
			/// cursor from the dialog's Resizable flags, and uses null when no allowed direction
			/// touches that strip.
			/// </summary>
			protected internal abstract void SetCursor();

			public Resizer(BorderlessDialog parentDialog)
			{
				_resizing = false;
				// Must be assigned before SetCursor below, because the subclass overrides run from
				// this constructor before their own constructor bodies, and they read
				// _parentDialog.Resizable.
				_parentDialog = parentDialog;
				
				Margins = new Padding(0, 0, 0, 0);

				SetCursor();
			}

			protected override void OnMouseDown(MouseEventArgs args)
			{
				if (CanResize)
				{
					_resizing = true;
				}

				base.OnMouseDown(args);
			}

			protected override void OnMouseUp(MouseEventArgs args)
			{
				_resizing = false;
				base.OnMouseUp(args);
			}

			// NOT EXPORTED.  Performs repositioning and resizing logic, since this is common
			// for so many classes.
			protected void DoRelocationAndResize(Drawing.Point currentMouseLocation, bool doX, bool doY, bool doWidth, bool doHeight)
			{
				// Each moving edge is placed at the pointer's global position rather than shifted
				// by a delta. Example with Bounds X=100, Y=50, Width=300, Height=200 (Right 400,
				// Bottom 250): a left-edge drag to X=150 gives x=150 and width 300-(150-100)=250;
				// dragging it on to X=350 caps x at 400-120=280 and the width at 120, so the right
				// edge stays put.
				Drawing.Rectangle bounds = _parentDialog.Bounds;

				int x;
				if (doX)
				{
					x = currentMouseLocation.X;
					// The minimum width must be maintained
					if (x > bounds.Right - MIN_WIDTH)
					{
						x = bounds.Right - MIN_WIDTH;
					}
				}
				else
				{
					x = bounds.X;
				}

				int y;
				if (doY)
				{
					y = currentMouseLocation.Y;
					// The minimum height must be maintained
					if (y > bounds.Bottom - MIN_HEIGHT)
					{
						y = bounds.Bottom - MIN_HEIGHT;
					}
				}
				else
				{
					y = bounds.Y;
				}

				int newWidth;
				if (doWidth && doX)
				{
					// Moving the left edge keeps the right edge fixed, so the width shrinks by
					// exactly as much as x moved right.
					newWidth = bounds.Width - (x - bounds.X);
				}
				else if (doWidth)
				{
					// The right edge follows the pointer. With X=100, a pointer at 350 gives width
					// 250; a pointer left of 220 gives a width under 120, or even a negative one,
					// which is raised to MIN_WIDTH below while X stays where it was.
					newWidth = currentMouseLocation.X - bounds.X;
				}
				else
				{
					newWidth = bounds.Width;
				}

				int newHeight;
				if (doHeight && doY)
				{
					// Same rule as the width: the bottom edge stays fixed while the top follows
					// the pointer.
					newHeight = bounds.Height - (y - bounds.Y);
				}
				else if (doHeight)
				{
					// The bottom edge follows the pointer; a pointer above Y + MIN_HEIGHT is
					// handled by the clamp below.
					newHeight = currentMouseLocation.Y - bounds.Y;
				}
				else
				{
					newHeight = bounds.Height;
				}

				// Make sure they're not trying to resize beyond the minimum constraints.
				if (newWidth < MIN_WIDTH)
				{
					newWidth = MIN_WIDTH;
				}
				if (newHeight < MIN_HEIGHT)
				{
					newHeight = MIN_HEIGHT;
				}

				// Position and size are applied together in one assignment.
				_parentDialog.Bounds = new Drawing.Rectangle(x, y, newWidth, newHeight);
			}
		}

		// NOT EXPORTED.
		private class TopLeftResizer : Resizer
		{
			public TopLeftResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// Each axis moves only when its flag is set, so with only Left allowed a
					// diagonal drag changes just x and the width, while y and the height keep
					// their current values.
					DoRelocationAndResize(args.GlobalLocation, (_parentDialog.Resizable & ResizeDirections.Left) != 0, (_parentDialog.Resizable & ResizeDirections.Top) != 0, 
						(_parentDialog.Resizable & ResizeDirections.Left) != 0, (_parentDialog.Resizable & ResizeDirections.Top) != 0);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				// These light lines one pixel in from the top and left, together with the gray and
				// dark gray lines the right and bottom strips draw, shade the frame edges.
				graphics.DrawLine(Drawing.Pens.White, 1, 1, 1, currentSize.Height);
				graphics.DrawLine(Drawing.Pens.White, 1, 1, currentSize.Width, 1);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					// Either flag is enough to start a drag; the move handler then applies only
					// the allowed axes.
					return (((_parentDialog.Resizable & ResizeDirections.Left) != 0) || ((_parentDialog.Resizable & ResizeDirections.Top) != 0));
				}
			}

			protected internal override void SetCursor()
			{
				// When both directions are allowed it shows the NW-SE diagonal cursor; when only
				// one is allowed it falls back to the matching single-axis cursor.
				if ((_parentDialog.Resizable & ResizeDirections.Left) != 0 && (_parentDialog.Resizable & ResizeDirections.Top) != 0)
				{
					Cursor = Cursors.SizeNWSE;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Left) != 0)
				{
					Cursor = Cursors.SizeHorizontal;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Top) != 0)
				{
					Cursor = Cursors.SizeVertical;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		// NOT EXPORTED.
		private class TopResizer : Resizer
		{
			public TopResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// For the top edge, y follows the pointer and the height shrinks by the same
					// amount; x and the width are untouched.
					DoRelocationAndResize(args.GlobalLocation, false, true, false, true);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				graphics.DrawLine(Drawing.Pens.White, 0, 1, currentSize.Width, 1);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					return ((_parentDialog.Resizable & ResizeDirections.Top) != 0);
				}
			}
		

			protected internal override void SetCursor()
			{
				if (CanResize)
				{
					Cursor = Cursors.SizeVertical;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		// NOT EXPORTED.
		private class TopRightResizer : Resizer
		{
			public TopRightResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// The right edge never moves x, so doX is false; the width follows the pointer
					// when Right is allowed, and y and the height follow it when Top is allowed.
					DoRelocationAndResize(args.GlobalLocation, false, (_parentDialog.Resizable & ResizeDirections.Top) != 0, 
						(_parentDialog.Resizable & ResizeDirections.Right) != 0, (_parentDialog.Resizable & ResizeDirections.Top) != 0);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				graphics.DrawLine(Drawing.Pens.White, 0, 1, currentSize.Width, 1);
				graphics.DrawLine(Drawing.Pens.Gray, currentSize.Width - 2, 1, currentSize.Width - 2, currentSize.Height);
				graphics.DrawLine(Drawing.Pens.DarkGray, currentSize.Width - 1, 0, currentSize.Width - 1, currentSize.Height);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					return (((_parentDialog.Resizable & ResizeDirections.Right) != 0) || ((_parentDialog.Resizable & ResizeDirections.Top) != 0));
				}
			}
		

			protected internal override void SetCursor()
			{
				if ((_parentDialog.Resizable & ResizeDirections.Right) != 0 && (_parentDialog.Resizable & ResizeDirections.Top) != 0)
				{
					// The top-right corner uses the NE-SW diagonal, the opposite of the one used
					// by the top-left and bottom-right strips.
					Cursor = Cursors.SizeNESW;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Right) != 0)
				{
					Cursor = Cursors.SizeHorizontal;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Top) != 0)
				{
					Cursor = Cursors.SizeVertical;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		// NOT EXPORTED.
		private class LeftResizer : Resizer
		{
			public LeftResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// Moves x with the pointer and shrinks the width by the same amount; x is
					// capped so the width never falls below MIN_WIDTH.
					DoRelocationAndResize(args.GlobalLocation, true, false, true, false);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				graphics.DrawLine(Drawing.Pens.White, 1, 0, 1, currentSize.Height);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					return ((_parentDialog.Resizable & ResizeDirections.Left) != 0);
				}
			}
		

			protected internal override void SetCursor()
			{
				if (CanResize)
				{
					Cursor = Cursors.SizeHorizontal;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		// NOT EXPORTED.
		private class RightResizer : Resizer
		{
			public RightResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// Only the width changes, computed as the pointer's X minus the dialog's left
					// edge.
					DoRelocationAndResize(args.GlobalLocation, false, false, true, false);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				graphics.DrawLine(Drawing.Pens.Gray, currentSize.Width - 2, 0, currentSize.Width - 2, currentSize.Height);
				graphics.DrawLine(Drawing.Pens.DarkGray, currentSize.Width - 1, 0, currentSize.Width - 1, currentSize.Height);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					return ((_parentDialog.Resizable & ResizeDirections.Right) != 0);
				}
			}
		

			protected internal override void SetCursor()
			{
				if (CanResize)
				{
					Cursor = Cursors.SizeHorizontal;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		// NOT EXPORTED.
		private class BottomLeftResizer : Resizer
		{
			public BottomLeftResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// For the bottom-left corner, x and the width follow the pointer under Left,
					// and the height follows it under Bottom; y never changes because the top edge
					// stays fixed.
					DoRelocationAndResize(args.GlobalLocation, (_parentDialog.Resizable & ResizeDirections.Left) != 0, false, 
						(_parentDialog.Resizable & ResizeDirections.Left) != 0, (_parentDialog.Resizable & ResizeDirections.Bottom) != 0);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				graphics.DrawLine(Drawing.Pens.White, 1, 0, 1, currentSize.Height);
				graphics.DrawLine(Drawing.Pens.Gray, 1, currentSize.Height - 2, currentSize.Width, currentSize.Height - 2);
				graphics.DrawLine(Drawing.Pens.DarkGray, 0, currentSize.Height - 1, currentSize.Width, currentSize.Height - 1);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					return (((_parentDialog.Resizable & ResizeDirections.Left) != 0) || ((_parentDialog.Resizable & ResizeDirections.Bottom) != 0));
				}
			}
		
			protected internal override void SetCursor()
			{
				if ((_parentDialog.Resizable & ResizeDirections.Left) != 0 && (_parentDialog.Resizable & ResizeDirections.Bottom) != 0)
				{
					Cursor = Cursors.SizeNESW;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Left) != 0)
				{
					Cursor = Cursors.SizeHorizontal;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Bottom) != 0)
				{
					Cursor = Cursors.SizeVertical;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		// NOT EXPORTED.
		private class BottomResizer : Resizer
		{
			public BottomResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// Only the height changes, computed as the pointer's Y minus the dialog's top.
					DoRelocationAndResize(args.GlobalLocation, false, false, false, true);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				graphics.DrawLine(Drawing.Pens.Gray, 0, currentSize.Height - 2, currentSize.Width, currentSize.Height - 2);
				graphics.DrawLine(Drawing.Pens.DarkGray, 0, currentSize.Height - 1, currentSize.Width, currentSize.Height - 1);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					return ((_parentDialog.Resizable & ResizeDirections.Bottom) != 0);
				}
			}
		
			protected internal override void SetCursor()
			{
				if (CanResize)
				{
					Cursor = Cursors.SizeVertical;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		// NOT EXPORTED.
		private class BottomRightResizer : Resizer
		{
			public BottomRightResizer(BorderlessDialog parentDialog)
				: base(parentDialog)
			{
			}

			protected override void OnMouseMove(MouseEventArgs args)
			{
				if (_resizing)
				{
					// Neither x nor y moves from this corner; the width and the height follow the
					// pointer separately, under the Right and Bottom flags.
					DoRelocationAndResize(args.GlobalLocation, false, false, (_parentDialog.Resizable & ResizeDirections.Right) != 0, (_parentDialog.Resizable & ResizeDirections.Bottom) != 0);
				}

				base.OnMouseMove(args);
			}

			protected override void OnPaint(Drawing.PaintEventArgs args)
			{
				Drawing.Size currentSize = Size;
				
				Drawing.Graphics graphics = args.Graphics;
				graphics.DrawLine(Drawing.Pens.Gray, currentSize.Width - 2, 0, currentSize.Width - 2, currentSize.Height);
				graphics.DrawLine(Drawing.Pens.Gray, 0, currentSize.Height - 2, currentSize.Width, currentSize.Height - 2);
				graphics.DrawLine(Drawing.Pens.DarkGray, currentSize.Width - 1, 0, currentSize.Width - 1, currentSize.Height);
				graphics.DrawLine(Drawing.Pens.DarkGray, 0, currentSize.Height - 1, currentSize.Width, currentSize.Height - 1);
				
				base.OnPaint(args);
			}

			protected override bool CanResize
			{
				get
				{
					return (((_parentDialog.Resizable & ResizeDirections.Right) != 0) || ((_parentDialog.Resizable & ResizeDirections.Bottom) != 0));
				}
			}
		
			protected internal override void SetCursor()
			{
				if ((_parentDialog.Resizable & ResizeDirections.Right) != 0 && (_parentDialog.Resizable & ResizeDirections.Bottom) != 0)
				{
					Cursor = Cursors.SizeNWSE;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Right) != 0)
				{
					Cursor = Cursors.SizeHorizontal;
				}
				else if ((_parentDialog.Resizable & ResizeDirections.Bottom) != 0)
				{
					Cursor = Cursors.SizeVertical;
				}
				else
				{
					Cursor = null;
				}
			}
		}

		/// <summary>
		/// Size of the fixed outer rows and columns of the table, and so the thickness of every
		/// resizing strip.
		/// </summary>
		protected const int BORDER_THICKNESS = 4;
		/// <summary>
		/// Lower limits that DoRelocationAndResize enforces in two places: when placing a moving
		/// left or top edge, and when clamping the final size.
		/// </summary>
		protected const int MIN_WIDTH = 120;
		protected const int MIN_HEIGHT = 30;

		public BorderlessDialog()
		{
			// Sets the base style directly, because this class's own Style setter throws.
			base.Style = DialogStyle.Borderless;
			// Must be set before the resizers are built, since each Resizer constructor calls
			// SetCursor, which reads Resizable; left at its default of None, every cursor would
			// start as null.
			_resizable = ResizeDirections.All;

			_tableLayout = new TableLayoutPanel();
			_tableLayout.CellPadding = Padding.Empty;

			// Set up 9 panels into each of which will sit a a BorderlessDialog.Resizer object.
			_tableLayout.Rows.Add(TableLayoutSizeType.Absolute, BORDER_THICKNESS);
			// The percent row and column take whatever space the fixed four-pixel edges leave,
			// forming the content cell at (1, 1) that SetControl fills.
			_tableLayout.Rows.Add(TableLayoutSizeType.Percent, 100);
			_tableLayout.Rows.Add(TableLayoutSizeType.Absolute, BORDER_THICKNESS);

			_tableLayout.Columns.Add(TableLayoutSizeType.Absolute, BORDER_THICKNESS);
			_tableLayout.Columns.Add(TableLayoutSizeType.Percent, 100);
			_tableLayout.Columns.Add(TableLayoutSizeType.Absolute, BORDER_THICKNESS);

			// Top row
			_tableLayout.Controls.Add(new TopLeftResizer(this), 0, 0);
			_tableLayout.Controls.Add(new TopResizer(this), 0, 1);
			_tableLayout.Controls.Add(new TopRightResizer(this), 0, 2);

			// Middle row
			_tableLayout.Controls.Add(new LeftResizer(this), 1, 0);
			// Leave the center blank - it's used for control.
			_tableLayout.Controls.Add(new RightResizer(this), 1, 2);

			// Bottom row
			_tableLayout.Controls.Add(new BottomLeftResizer(this), 2, 0);
			_tableLayout.Controls.Add(new BottomResizer(this), 2, 1);
			_tableLayout.Controls.Add(new BottomRightResizer(this), 2, 2);
			
			// The table is added as a child of the dialog; OnSizeChanged keeps its size equal to
			// the dialog's.
			Controls.Add(_tableLayout);
		}

		public override DialogStyle Style
		{
			/* This class only allows Borderless windows. */
			get
			{
				return base.Style;
			}
			set
			{
				// Throws on every assignment, even of Borderless, so the style fixed in the
				// constructor cannot change.
				throw new System.NotSupportedException();
			}
		}

		public ResizeDirections Resizable
		{
			get
			{
				return _resizable;
			}
			set
			{
				// Cursors are recomputed only when the flags actually change.
				if (value != Resizable)
				{
					_resizable = value;
					UpdateCursors();
				}
			}
		}

		public override void SetControl(Control ctrl)
		{
			// Content goes into the center cell, between the eight resizing strips.
			_tableLayout.Controls.Add(ctrl, 1, 1);
		}

		protected override void OnSizeChanged(SizeChangedEventArgs args)
		{
			base.OnSizeChanged(args);
			// Resizes the table after the base handler runs, so the strips stay on the dialog's
			// edges after any size change, including changes made by dragging them.
			_tableLayout.Size = Size;
		}

		// NOT EXPORTED.
		private void UpdateCursors()
		{
			// Top row
			((Resizer)_tableLayout.Controls[0, 0]).SetCursor();
			((Resizer)_tableLayout.Controls[0, 1]).SetCursor();
			((Resizer)_tableLayout.Controls[0, 2]).SetCursor();

			// Middle row
			((Resizer)_tableLayout.Controls[1, 0]).SetCursor();
			((Resizer)_tableLayout.Controls[1, 2]).SetCursor();

			// Bottom row
			((Resizer)_tableLayout.Controls[2, 0]).SetCursor();
			((Resizer)_tableLayout.Controls[2, 1]).SetCursor();
			((Resizer)_tableLayout.Controls[2, 2]).SetCursor();
		}

		private TableLayoutPanel _tableLayout;
		private ResizeDirections _resizable;
	}
}
