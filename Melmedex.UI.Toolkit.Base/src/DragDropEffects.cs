using System;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// The effects a drag-and-drop operation allows or performs.
    /// </summary>
    [Published]
    [Flags]
    public enum DragDropEffects
    {
        [Published]
        None = 0,
        [Published]
        Copy = 1,
        [Published]
        Move = 2,
        [Published]
        Link = 4,
        [Published]
        All = Copy | Move | Link
    }
}
