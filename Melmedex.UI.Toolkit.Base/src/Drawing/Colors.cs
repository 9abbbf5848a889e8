using System;
using System.Linq;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit.Drawing
{
    /// <summary>
    /// Pen.CapStyle
    /// </summary>
    public enum CapStyle
    {
        /// <summary>
        /// Qt.FlatCap
        /// </summary>
        Flat = 0x10,
        /// <summary>
        /// Qt.RoundCap
        /// </summary>
        Round = 0x20,
    }

    /// <summary>
    /// Describes how Region instances combine with one another or with the Graphics clip region.
    /// </summary>
    public enum CombineMode
    {
        /// <summary>
        /// The existing Region is replaced by the result of the operation between the two regions.
        /// For example, given region A and B, and a Replace combine mode,
        /// the union of A and B completely overwrites A and becomes B after the union combination is performed.
        /// </summary>
        Replace = 1,
        /// <summary>
        /// The existing Region is replaced by the intersection of itself and the new region specified in the combine operation.
        /// For example, given region A and B, and an Intersect combine mode,
        /// if the Region A constrains the area in which a a Graphics instance can draw to the rectangle (0, 0, 100, 100),
        /// and the Region B constrains the area in which a Graphics instance can draw to the rectangle (50, 50, 150, 150),
        /// the intersection of A and B is the area that is both in the rectangle (0, 0, 100, 100) and in the rectangle (50, 50, 150, 150)—that is the rectangle (50, 50, 100, 100).
        /// </summary>
        Intersect = 2,
        /// <summary>
        /// The existing Region is replaced by the to the union of itself and the new region specified in the combine operation.
        /// For example, given region A and B, and a Unite combine mode,
        /// if the Region A constrains the area in which a Graphics instance can draw to the rectangle (0, 0, 100, 100), 
        /// and the Region B constrains the area in which a Graphics instance can draw to the rectangle (50, 50, 150, 150),
        /// the union of Region A and Region B is the area that is in the rectangle (0, 0, 100, 100) or in the rectangle (50, 50, 150, 150) or that is in both—that is, (0, 0, 150, 150).
        /// </summary>
        Unite = 3,
        Union = Unite
    }

    /// <summary>
    ///  Pen.DashStyle
    /// </summary>
    public enum DashStyle
    {
        //! NOTE: Custom DashStyle will not be supported.

        /// <summary>
        /// Qt.SolidLine
        /// </summary>
        Solid = 1,
        /// <summary>
        /// Qt.DashLine
        /// </summary>
        Dash = 2,
        /// <summary>
        /// Qt.DotLine
        /// </summary>
        Dot = 3,
        /// <summary>
        /// Qt.DashDotLine
        /// </summary>
        DashDot = 4,
        /// <summary>
        /// Qt.DashDotDotLine
        /// </summary>
        DashDotDot = 5
    }

    /// <summary>
    /// FontStyle
    /// </summary>
    [Published]
    [Flags]
    public enum FontStyle
    {
        /// <summary>
        /// No font style.
        /// </summary>
        [Published]
        Normal = 0,
        /// <summary>
        /// Bold font style
        /// </summary>
        [Published]
        Bold = 1,
        /// <summary>
        /// Italic font style
        /// </summary>
        [Published]
        Italic = 2,
        /// <summary>
        /// Underline font style
        /// </summary>
        [Published]
        Underline = 4,
        /// <summary>
        /// Strikeout font style
        /// </summary>
        [Published]
        Strikeout = 8,
        // Other names callers use for the same styles.
        [Published] Regular = Normal,
        [Published] Underlined = Underline
    }

    /// <summary>
    /// Describes the file format for images, used in the Image class.
    /// </summary>
    [Published]
    public enum ImageFormat
    {
        /// <summary>
        /// Specifies the BMP image format.
        /// </summary>
        [Published]
        Bmp = 0,
        /// <summary>
        /// Specifies the JPEG image format.
        /// </summary>
        [Published]
        Jpeg = 1,
        /// <summary>
        /// Specifies the PNG image format.
        /// </summary>
        [Published]
        Png = 2,
        // Other names callers use for the same formats.
        [Published] PNG = Png,
        [Published] BMP = Bmp,
    }

    /// <summary>
    /// Pen.LineJoin
    /// </summary>
    public enum JoinStyle
    {
        /// <summary>
        /// Qt.MiterJoin
        /// </summary>
        Miter = 0,
        /// <summary>
        /// Qt.BevelJoin
        /// </summary>
        Bevel = 0x40,
        /// <summary>
        /// Qt.RoundJoin
        /// </summary>
        Round = 0x80
    }

    /// <summary>
    /// Point kinds along a drawing path. Unknown is -1 so that it never clashes with a real kind,
    /// which starts at 0.
    /// </summary>
    public enum PathPointType
    {
        /// <summary>
        /// The first point of a figure, where a new subpath begins.
        /// </summary>
        Start = 0,
        /// <summary>
        /// A straight segment ending at this point.
        /// </summary>
        Line = 1,
        /// <summary>
        /// A point belonging to a Bezier curve segment.
        /// </summary>
        Bezier = 2,
        /// <summary>
        /// Any value that is not one of the three known kinds.
        /// </summary>
        Unknown = -1
    }

    /// <summary>
    /// Specifies the quality of rendering provided by the smoothing mode and the composition quality.
    /// This confusing enum is copied from Drawing.Drawing2D namespace.
    /// </summary>
    public enum RenderingQuality
    {
        /// <summary>
        /// Low smoothing mode render quality
        /// </summary>
        Low = 1,
        /// <summary>
        /// Medium smoothing mode render quality
        /// </summary>
        Medium = 5,
        /// <summary>
        /// High smoothing mode render quality
        /// </summary>
        High = 10
    }

    /// <summary>
    /// StringAlignment
    /// </summary>
    public enum StringAlignment
    {
        /// <summary>
        /// Qt.AlignLeft Qt.AlignHCenter
        /// </summary>
        Near = 0,
        /// <summary>
        /// Qt.AlignCenter
        /// </summary>
        Center = 0x01,
        /// <summary>
        /// Qt.AlignRight Qt.AlignBottom
        /// </summary>
        Far = 0x02
    }

    /// <summary>
    /// StringTrimming
    /// </summary>
    public enum StringTrimming
    {
        /// <summary>
        /// No trimming is performed.
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Qt.ElideRight
        /// </summary>
        Character = 0x01,
        /// <summary>
        /// Qt.ElideRight
        /// </summary>
        Word = 0x02,
        /// <summary>
        /// Qt.ElideRight, with an ellipsis at the last whole character.
        /// </summary>
        EllipsisCharacter = 0x03
    }

    /// <summary>
    /// StringFormatFlags
    /// </summary>
    public enum WordWrap
    {
        /// <summary>
        /// Qt.TextDontClip
        /// </summary>
        None = 0,
        /// <summary>
        /// Qt.TextWordWrap
        /// </summary>
        Word = 1,
        /// <summary>
        /// Same as Word.
        /// </summary>
        WordWrap = Word
    }
}
