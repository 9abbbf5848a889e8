/*
 * Declares the enums used by diagram code: how a link end is drawn, which sides of an item a link
 * can attach to, and the direction and hit-test categories used to navigate blocks and grid-block
 * cells. The enums without an access modifier are internal to this assembly.
 */
using System;

namespace Melmedex.UI.Toolkit
{
    public enum DiagramLinkStyle
    {
        None,
        Square,
        Circle,
        FilledArrow,
        Arrow
    }

    /// <summary>
    /// Flags lets callers combine members with bitwise operators, and AvailableAnchors on
    /// IDiagramLinkable returns this type.
    /// </summary>
    [Flags]
    public enum DiagramLinkMooringPoints
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3
    }

    enum DiagramBlockSearchDirection
    {
        Left,
        Right,
        Up,
        Down
    }

    // The diagram block hit-test result.
    enum DiagramGridBlockHitDetect
    {
        MenuButton,
        ColumnHeaders,
        RowHeaders,
        Cells,
        None
    }

    // Diagram grid block search directions
    enum DiagramGridBlockCellSearchDirection
    { 
        Left,  
        Right,
        Up,
        Down
    }

    public enum DiagramColumnState
    {
        AttentionNeeded
    }
}
