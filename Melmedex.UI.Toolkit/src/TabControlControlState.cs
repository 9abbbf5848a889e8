/*
 * Base class for the states of a TabControl2: each input, drag and focus handler is a virtual
 * no-op for a subclass to override, and painting by default hands the control's graphics to the
 * parent's TabControlTheme. Subclasses reach the control through ParentTabControl.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
	internal abstract class TabControlControlState
	{
		private TabControl2 _parentTabControl;

		internal TabControlControlState(TabControl2 parentTabControl)
		{
			_parentTabControl = parentTabControl;
		}

		#region Events

		/// <summary>
		/// Default painting draws the whole control through the theme; overriding states replace
		/// this to draw differently.
		/// </summary>
		internal virtual void OnPaint(PaintEventArgs args)
		{
            ParentTabControl.TabControlTheme.DrawControl(args.Graphics);
        }

		internal virtual void OnMouseEnter(System.EventArgs args)
		{
		}

		internal virtual void OnMouseLeave(EventArgs args)
		{
		}

		internal virtual void OnMouseMove(MouseEventArgs args)
		{
        }

		internal virtual void OnMouseDown(MouseEventArgs args)
		{
        }

		internal virtual void OnMouseUp(MouseEventArgs args)
		{
        }

		internal virtual void OnMouseDoubleClick(MouseEventArgs args)
		{
        }

        internal virtual void OnKeyDown(KeyEventArgs args)
		{
        }

        internal virtual void OnKeyPress(KeyPressEventArgs args)
		{
        }

        internal virtual void OnKeyUp(KeyEventArgs args)
		{
        }

        internal virtual void OnDragEnter(DragEventArgs args, TabControlTabDragInfo dragInfo)
        {
        }

        internal virtual void OnDragLeave(System.EventArgs args)
        {
        }

        internal virtual void OnDragMove(DragEventArgs args)
        {
        }

        internal virtual void OnDragDrop(DragEventArgs args)
        {
        }

        internal virtual void OnGotFocus(System.EventArgs args)
        {
        }

        internal virtual void OnLostFocus(System.EventArgs args)
        {
        }

		#endregion

		#region Properties

		protected TabControl2 ParentTabControl
		{
			get { return _parentTabControl; }
		}

		#endregion
	}
}
