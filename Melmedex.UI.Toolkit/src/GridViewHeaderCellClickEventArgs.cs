/*
 * Wraps the mouse arguments of a header click; only subclasses can construct it.
 */
using System;

namespace Melmedex.UI.Toolkit
{
	public class GridViewHeaderCellClickEventArgs : EventArgs
	{
		protected GridViewHeaderCellClickEventArgs(MouseEventArgs args)
		{
			MouseEventArgs = args;
		}

		public MouseEventArgs MouseEventArgs
		{
			get;
			private set;
		}
	}
}
