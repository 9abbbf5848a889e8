using System;

namespace Melmedex.UI.Toolkit.QT
{
	/// <summary>
	/// Specifies the effect of a drag-and-drop operation.
	/// </summary>
	[Flags]
    public enum DragDropEffects
	{
        /// <summary>
        /// The data is copied to the drop target.
        /// </summary>
        CopyAction = 0x1,
        /// <summary>
        /// The data from the drag source is moved to the drop target.
        /// </summary>
        MoveAction = 0x2,
        /// <summary>
        /// The data from the drag source is linked to the drop target.
        /// </summary>
        LinkAction = 0x4,
        /// <summary>
        /// The combination of all actions.
        /// </summary>
        ActionMask = 255,
        /// <summary>
        /// A combination of the MoveAction action and the DragDropModifiers.ControlModifier key state.
        /// </summary>
        TargetMoveAction = 32770,
        /// <summary>
        /// The drop target does not accept the data.
        /// </summary>
        IgnoreAction = 0,
	}
}
