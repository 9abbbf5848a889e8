using System;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Text and content alignment: one horizontal flag combined with one vertical flag. The nine
    /// combined members carry the names the backends convert by (TopLeft ... BottomRight).
    /// </summary>
    [Published]
    [Flags]
    public enum Alignment
    {
        [Published]
        Left = 0x1,
        [Published]
        Right = 0x2,
        [Published]
        HorizontallyCentered = 0x4,
        [Published]
        Top = 0x20,
        [Published]
        Bottom = 0x40,
        [Published]
        VerticallyCentered = 0x80,

        [Published]
        TopLeft = Top | Left,
        [Published]
        TopCenter = Top | HorizontallyCentered,
        [Published]
        TopRight = Top | Right,
        [Published]
        MiddleLeft = VerticallyCentered | Left,
        [Published]
        MiddleCenter = VerticallyCentered | HorizontallyCentered,
        [Published]
        MiddleRight = VerticallyCentered | Right,
        [Published]
        BottomLeft = Bottom | Left,
        [Published]
        BottomCenter = Bottom | HorizontallyCentered,
        [Published]
        BottomRight = Bottom | Right,

        // Other names callers use for the same flags.
        [Published]
        AlignLeft = Left,
        [Published]
        Leading = Left,
        [Published]
        HorzRight = Right,
        [Published]
        VCenter = VerticallyCentered,
        [Published]
        VertCenter = VerticallyCentered,
        [Published]
        LeftTop = TopLeft,
        [Published]
        CenterLeft = MiddleLeft,
        [Published]
        LeftCenter = MiddleLeft,
        [Published]
        Center = MiddleCenter,
        [Published]
        AlignCenter = MiddleCenter,
        [Published]
        CenterRight = MiddleRight
    }
}
