using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Melmedex.UI.Toolkit.Interfaces;
using ANSBASE = Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.SD.UtilityFunctions
{
    /// <summary>
    /// Static helpers that map drawing values between the toolkit and System.Drawing in both
    /// directions. Each method builds a new value and does not keep or change its argument. The
    /// enum converters treat unknown values in one of two ways: alignment and trimming fall back to
    /// a default, while the style, format and combine mode converters throw.
    /// </summary>
    public class DrawingFunctions
    {
        /// <summary>
        /// This function converts melmedex utilities color to system drawing color.
        /// </summary>
        /// <param name="color">Melmedex utilities color</param>
        /// <returns>Windows color</returns>
        public static System.Drawing.Color ConvertMelvirenColor(Melmedex.Utilities.Color color)
        {
            // FromArgb takes alpha first, while the reverse converter passes alpha last. Keep the
            // argument order of each call as it stands. FromArgb throws ArgumentException if any
            // component is outside 0 to 255.
            return System.Drawing.Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
        }

        /// <summary>
        /// This function converts melmedex point to system drawing point.
        /// </summary>
        /// <param name="pt">Melmedex point</param>
        /// <returns>Windows point</returns>
        public static System.Drawing.Point ConvertMelvirenPoint(ANSBASE.Drawing.Point pt)
        {
            return new System.Drawing.Point(pt.X, pt.Y);
        }

        /// <summary>
        /// This function converts array of melmedex points to system drawing points.
        /// </summary>
        /// <param name="pts">Melmedex points</param>
        /// <returns>Windows points</returns>
        public static System.Drawing.Point[] ConvertMelvirenPoints(ANSBASE.Drawing.Point[] pts)
        {
            // A null array throws before any work starts. An empty array gives an empty result.
            // The output keeps the input's length and order, so index i in the result comes from
            // index i in the input.
            int count = pts.Length;
            System.Drawing.Point[] points = new System.Drawing.Point[count];
            for (int index = 0; index < count; ++index)
            {
                points[index] = ConvertMelvirenPoint(pts[index]);
            }
            return points;
        }

        /// <summary>
        /// This function converts melmedex pointf to system drawing pointf.
        /// </summary>
        /// <param name="pt">Melmedex pointf</param>
        /// <returns>Windows pointf</returns>
        public static System.Drawing.PointF ConvertMelvirenPointF(ANSBASE.Drawing.PointF pt)
        {
            return new System.Drawing.PointF(pt.X, pt.Y);
        }

        /// <summary>
        /// This function converts array of melmedex pointf to system drawing pointf.
        /// </summary>
        /// <param name="pts">Melmedex pointf</param>
        /// <returns>Windows pointf</returns>
        public static System.Drawing.PointF[] ConvertMelvirenPointsF(ANSBASE.Drawing.PointF[] pts)
        {
            // Same rules as the integer version: null throws, empty gives empty, and length and
            // order are kept.
            int count = pts.Length;
            System.Drawing.PointF[] points = new System.Drawing.PointF[count];
            for (int index = 0; index < count; ++index)
            {
                points[index] = ConvertMelvirenPointF(pts[index]);
            }
            return points;
        }

        /// <summary>
        /// This function converts Melmedex toolkit size to system drawing size.
        /// </summary>
        /// <param name="size">Melmedex toolkit size</param>
        /// <returns>Windows size</returns>
        public static System.Drawing.Size ConvertMelvirenSize(ANSBASE.Drawing.Size size)
        {
            return new System.Drawing.Size(size.Width, size.Height);
        }

        /// <summary>
        /// This function converts Melmedex toolkit sizef to system drawing sizef.
        /// </summary>
        /// <param name="size">Melmedex toolkit sizef</param>
        /// <returns>Windows sizef</returns>
        public static System.Drawing.SizeF ConvertMelvirenSizeF(ANSBASE.Drawing.SizeF size)
        {
            return new System.Drawing.SizeF(size.Width, size.Height);
        }

        /// <summary>
        /// This function converts an melmedex rectangle to system drawing rectangle.
        /// </summary>
        /// <param name="rect">Melmedex rectangle</param>
        /// <returns>Windows rectangle</returns>
        public static System.Drawing.Rectangle ConvertMelvirenRectangle(ANSBASE.Drawing.Rectangle rect)
        {
            return new System.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// This function converts an melmedex rectangle to system drawing rectangle.
        /// </summary>
        /// <param name="rect">Melmedex rectangle</param>
        /// <returns>Windows rectangle</returns>
        public static System.Drawing.RectangleF ConvertMelvirenRectangleF(ANSBASE.Drawing.RectangleF rect)
        {
            return new System.Drawing.RectangleF(rect.X, rect.Y, rect.Width, rect.Height);
        }

        /// <summary>
        /// This function converts an Melmedex StringAlignment to System.Drawing.StringAlignment 
        /// </summary>
        /// <param name="alignment">Melmedex StringAlignment</param>
        /// <returns>System.Drawing.StringAlignment</returns>
        public static System.Drawing.StringAlignment ConvertMelvirenStringAlignment(ANSBASE.Drawing.StringAlignment alignment)
        {
            // Unknown alignment values are not rejected. They fall through to Near, so a bad value
            // draws text left or top aligned instead of raising an error.
            switch (alignment)
            {
                case ANSBASE.Drawing.StringAlignment.Near:
                    return System.Drawing.StringAlignment.Near;
                case ANSBASE.Drawing.StringAlignment.Center:
                    return System.Drawing.StringAlignment.Center;
                case ANSBASE.Drawing.StringAlignment.Far:
                    return System.Drawing.StringAlignment.Far;
                default:
                    // The goto reuses the Near case so the fallback and the Near mapping cannot
                    // drift apart.
                    goto case ANSBASE.Drawing.StringAlignment.Near;
            }
        }

        /// <summary>
        /// This function converts an Melmedex StringTrimming to System.Drawing.StringTrimming
        /// </summary>
        /// <param name="trimming">Melmedex StringTrimming</param>
        /// <returns>System.Drawing.StringTrimming</returns>
        public static System.Drawing.StringTrimming ConvertMelvirenStringTrimming(ANSBASE.Drawing.StringTrimming trimming)
        {
            // Only None, Character and Word are mapped. Any other value is treated as None, which
            // means no trimming is applied.
            switch (trimming)
            {
                case ANSBASE.Drawing.StringTrimming.None:
                    return System.Drawing.StringTrimming.None;
                case ANSBASE.Drawing.StringTrimming.Character:
                    return System.Drawing.StringTrimming.Character;
                case ANSBASE.Drawing.StringTrimming.Word:
                    return System.Drawing.StringTrimming.Word;
                default:
                    goto case ANSBASE.Drawing.StringTrimming.None;
            }
        }

        /// <summary>
        /// This function converts an melmedex matrix to system drawing matrix.
        /// </summary>
        /// <param name="matrix">Melmedex matrix</param>
        /// <returns>Windows matrix</returns>
        public static System.Drawing.Drawing2D.Matrix ConvertMelvirenMatrix(ANSBASE.Drawing.Matrix matrix)
        {
            // Elements holds the six affine values in the order m11, m12, m21, m22, dx, dy. The
            // same order is passed to the constructor. For example, a pure translation by 10 and
            // 20 is 1, 0, 0, 1, 10, 20.
            float[] elements = matrix.Elements;
            // The returned Matrix wraps a GDI+ object and is IDisposable. The caller owns it and
            // should dispose it.
            return new System.Drawing.Drawing2D.Matrix(
                elements[0], elements[1], elements[2], 
                elements[3], elements[4], elements[5]);
        }

        /// <summary>
        /// Converts DashStyle from Melmedex.UI.Toolkit to System.Drawing.
        /// </summary>
        /// <param name="sdStyle">Melmedex.UI.Toolkit DashStyle</param>
        /// <returns>System.Drawing DashStyle</returns>
        public static System.Drawing.Drawing2D.DashStyle ConvertMelvirenDashStyle(ANSBASE.Drawing.DashStyle sdStyle)
        {
            // Only the five named dash styles are mapped. Any other value reaches the throw below.
            switch (sdStyle)
            {
                case ANSBASE.Drawing.DashStyle.Solid: return System.Drawing.Drawing2D.DashStyle.Solid;
                case ANSBASE.Drawing.DashStyle.Dash: return System.Drawing.Drawing2D.DashStyle.Dash;
                case ANSBASE.Drawing.DashStyle.Dot: return System.Drawing.Drawing2D.DashStyle.Dot;
                case ANSBASE.Drawing.DashStyle.DashDot: return System.Drawing.Drawing2D.DashStyle.DashDot;
                case ANSBASE.Drawing.DashStyle.DashDotDot: return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            }

            throw new ArgumentException("Unsupported DashStyle");
        }

        /// <summary>
        /// Converts CapStyle from Melmedex.UI.Toolkit to System.Drawing.
        /// </summary>
        /// <param name="melvirenStyle">Melmedex.UI.Toolkit CapStyle</param>
        /// <returns>System.Drawing DashCap</returns>
        public static System.Drawing.Drawing2D.DashCap ConvertMelvirenCapStyle(ANSBASE.Drawing.CapStyle melvirenStyle)
        {
            // Only Flat and Round are mapped. Any other cap value throws.
            switch (melvirenStyle)
            {
                case ANSBASE.Drawing.CapStyle.Flat: return DashCap.Flat;
                case ANSBASE.Drawing.CapStyle.Round: return DashCap.Round;
            }

            throw new ArgumentException("Unsupported CapStyle");
        }

        /// <summary>
        /// Converts JoinStyle from Melmedex.UI.Toolkit to System.Drawing.
        /// </summary>
        /// <param name="melvirenStyle">Melmedex.UI.Toolkit JoinStyle</param>
        /// <returns>System.Drawing LineJoin</returns>
        public static System.Drawing.Drawing2D.LineJoin ConvertMelvirenJoinStyle(ANSBASE.Drawing.JoinStyle melvirenStyle)
        {
            // Miter, Bevel and Round are the only joins accepted. Any other value throws.
            switch (melvirenStyle)
            {
                case ANSBASE.Drawing.JoinStyle.Miter: return LineJoin.Miter;
                case ANSBASE.Drawing.JoinStyle.Bevel: return LineJoin.Bevel;
                case ANSBASE.Drawing.JoinStyle.Round: return LineJoin.Round;
            }

            throw new ArgumentException("Unsupported JoinStyle");
        }

        /// <summary>
        /// Converts ImageFormat from Melmedex.UI.Toolkit to System.Drawing.
        /// </summary>
        /// <param name="melvirenFormat">Melmedex.UI.Toolkit ImageFormat</param>
        /// <returns>System.Drawing ImageFormat</returns>
        public static System.Drawing.Imaging.ImageFormat ConvertMelvirenImageFormat(ANSBASE.Drawing.ImageFormat melvirenFormat)
        {
            // The returned ImageFormat objects are the shared static instances from
            // System.Drawing.Imaging, so they can be compared by reference. Formats other than
            // Bmp, Jpeg and Png throw.
            switch (melvirenFormat)
            {
                case ANSBASE.Drawing.ImageFormat.Bmp: return System.Drawing.Imaging.ImageFormat.Bmp;
                case ANSBASE.Drawing.ImageFormat.Jpeg: return System.Drawing.Imaging.ImageFormat.Jpeg;
                case ANSBASE.Drawing.ImageFormat.Png: return System.Drawing.Imaging.ImageFormat.Png;
            }

            throw new ArgumentException("Unsupported ImageFormat");
        }

        /// <summary>
        /// Converts CombineMode from Melmedex.UI.Toolkit to System.Drawing.
        /// </summary>
        /// <param name="melvirenCombineMode">Melmedex.UI.Toolkit CombineMode</param>
        /// <returns>System.Drawing CombineMode</returns>
        public static System.Drawing.Drawing2D.CombineMode ConvertMelvirenCombineMode(ANSBASE.Drawing.CombineMode melvirenCombineMode)
        {
            // Only Replace, Intersect and Union are mapped. Any other combine mode throws.
            switch (melvirenCombineMode)
            {
                case ANSBASE.Drawing.CombineMode.Replace: return System.Drawing.Drawing2D.CombineMode.Replace;
                case ANSBASE.Drawing.CombineMode.Intersect: return System.Drawing.Drawing2D.CombineMode.Intersect;
                case ANSBASE.Drawing.CombineMode.Unite: return System.Drawing.Drawing2D.CombineMode.Union;
            }

            throw new ArgumentException("Unsupported CombineMode");
        }

        #region Convert System.Drawing To Melmedex

        /// <summary>
        /// This function converts system drawing color to melmedex utilities color.
        /// </summary>
        /// <param name="color">Windows color</param>
        /// <returns>Melmedex utilities color</returns>
        public static Melmedex.Utilities.Color ConvertSDColor(System.Drawing.Color color)
        {
            // The toolkit colour constructor takes red, green, blue and then alpha. This is the
            // reverse of FromArgb's alpha-first order above.
            return new Melmedex.Utilities.Color(color.R, color.G, color.B, color.A);
        }

        /// <summary>
        /// This function converts system drawing point to melmedex point.
        /// </summary>
        /// <param name="pt">Windows point</param>
        /// <returns>Melmedex point</returns>
        public static ANSBASE.Drawing.Point ConvertSDPoint(System.Drawing.Point pt)
        {
            return new ANSBASE.Drawing.Point(pt.X, pt.Y);
        }

        /// <summary>
        /// This function converts system drawing pointf to melmedex pointf.
        /// </summary>
        /// <param name="pt">Windows pointf</param>
        /// <returns>Melmedex pointf</returns>
        public static ANSBASE.Drawing.PointF ConvertSDPointF(System.Drawing.PointF pt)
        {
            return new ANSBASE.Drawing.PointF(pt.X, pt.Y);
        }

        /// <summary>
        /// This function converts array of system drawing points to melmedex points.
        /// </summary>
        /// <param name="pts">System drawing points</param>
        /// <returns>Melmedex points</returns>
        public static ANSBASE.Drawing.Point[] ConvertSDPoints(System.Drawing.Point[] pts)
        {
            // A null array throws. An empty array gives an empty result. Output length and order
            // match the input.
            int count = pts.Length;
            ANSBASE.Drawing.Point[] points = new ANSBASE.Drawing.Point[count];
            for (int index = 0; index < count; ++index)
            {
                points[index] = ConvertSDPoint(pts[index]);
            }
            return points;
        }

        /// <summary>
        /// This function converts array of system drawing pointf to melmedex pointf.
        /// </summary>
        /// <param name="pts">System drawing pointf</param>
        /// <returns>Melmedex pointf</returns>
        public static ANSBASE.Drawing.PointF[] ConvertSDPointsF(System.Drawing.PointF[] pts)
        {
            // A null array throws. An empty array gives an empty result. Output length and order
            // match the input.
            int count = pts.Length;
            ANSBASE.Drawing.PointF[] points = new ANSBASE.Drawing.PointF[count];
            for (int index = 0; index < count; ++index)
            {
                points[index] = ConvertSDPointF(pts[index]);
            }
            return points;
        }

        /// <summary>
        /// This function converts System.Drawing Size to Melmedex.UI.Toolkit Size.
        /// </summary>
        /// <param name="swfSize">System.Drawing Size</param>
        /// <returns>Melmedex.UI.Toolkit Size</returns>
        public static ANSBASE.Drawing.Size ConvertSDSize(System.Drawing.Size swfSize)
        {
            return new ANSBASE.Drawing.Size(swfSize.Width, swfSize.Height);
        }

        /// <summary>
        /// This function converts System.Drawing SizeF to Melmedex.UI.Toolkit SizeF.
        /// </summary>
        /// <param name="swfSize">System.Drawing SizeF</param>
        /// <returns>Melmedex.UI.Toolkit SizeF</returns>
        public static ANSBASE.Drawing.SizeF ConvertSDSizeF(System.Drawing.SizeF swfSize)
        {
            return new ANSBASE.Drawing.SizeF(swfSize.Width, swfSize.Height);
        }

        /// <summary>
        /// This function converts system drawing rectangle to melmedex rectangle.
        /// </summary>
        /// <param name="swfRect">Windows rectangle</param>
        /// <returns>Melmedex rectangle</returns>
        public static ANSBASE.Drawing.Rectangle ConvertSDRectangle(System.Drawing.Rectangle swfRect)
        {
            return new ANSBASE.Drawing.Rectangle(
                swfRect.X, swfRect.Y, swfRect.Width, swfRect.Height);
        }

        /// <summary>
        /// This function converts system drawing rectangle to melmedex rectangle.
        /// </summary>
        /// <param name="swfRect">Windows rectangle</param>
        /// <returns>Melmedex rectangle</returns>
        public static ANSBASE.Drawing.RectangleF ConvertSDRectangleF(System.Drawing.RectangleF swfRect)
        {
            return new ANSBASE.Drawing.RectangleF(
                swfRect.X, swfRect.Y, swfRect.Width, swfRect.Height);
        }

        /// <summary>
        /// This function converts an System.Drawing.StringAlignment to Melmedex StringAlignment 
        /// </summary>
        /// <param name="alignment">System.Drawing.StringAlignment</param>
        /// <returns>Melmedex StringAlignment</returns>
        public static ANSBASE.Drawing.StringAlignment ConvertSDStringAlignment(System.Drawing.StringAlignment alignment)
        {
            // Values outside Near, Center and Far map to Near instead of throwing.
            switch (alignment)
            {
                case System.Drawing.StringAlignment.Near:
                    return ANSBASE.Drawing.StringAlignment.Near;
                case System.Drawing.StringAlignment.Center:
                    return ANSBASE.Drawing.StringAlignment.Center;
                case System.Drawing.StringAlignment.Far:
                    return ANSBASE.Drawing.StringAlignment.Far;
                default:
                    goto case System.Drawing.StringAlignment.Near;
            }
        }

        /// <summary>
        /// This function converts an System.Drawing.StringTrimming to Melmedex StringTrimming
        /// </summary>
        /// <param name="trimming">System.Drawing.StringTrimming</param>
        /// <returns>Melmedex StringTrimming</returns>
        public static ANSBASE.Drawing.StringTrimming ConvertSDStringTrimming(System.Drawing.StringTrimming trimming)
        {
            // System.Drawing also defines EllipsisCharacter, EllipsisWord and EllipsisPath. Those
            // reach the default branch and come back as None, so the ellipsis is lost on the way
            // in.
            switch (trimming)
            {
                case System.Drawing.StringTrimming.None:
                    return ANSBASE.Drawing.StringTrimming.None;
                case System.Drawing.StringTrimming.Character:
                    return ANSBASE.Drawing.StringTrimming.Character;
                case System.Drawing.StringTrimming.Word:
                    return ANSBASE.Drawing.StringTrimming.Word;
                default:
                    goto case System.Drawing.StringTrimming.None;
            }
        }

        /// <summary>
        /// This function converts a system drawing matrix to melmedex matrix.
        /// </summary>
        /// <param name="matrix">System drawing matrix</param>
        /// <returns>Melmedex matrix</returns>
        public static ANSBASE.Drawing.Matrix ConvertSDMatrix(System.Drawing.Drawing2D.Matrix matrix)
        {
            // The Elements property copies out the six values in the order m11, m12, m21, m22, dx,
            // dy. Reading it once gives a single consistent snapshot to index. The source matrix
            // is not disposed here, so the caller still owns it.
            float[] elements = matrix.Elements;
            return new ANSBASE.Drawing.Matrix(
                elements[0], elements[1], elements[2],
                elements[3], elements[4], elements[5]);
        }

        /// <summary>
        /// Converts PathPointType from System.Drawing to Melmedex.UI.Toolkit.
        /// </summary>
        /// <param name="sdType">System.Drawing PathPointType</param>
        /// <returns>Melmedex.UI.Toolkit PathPointType</returns>
        public static ANSBASE.Drawing.PathPointType ConvertSDPathPointType(System.Drawing.Drawing2D.PathPointType sdType)
        {
            // Only the type bits under PathTypeMask are matched, so flag bits in the upper bits
            // are dropped. An example is a point that closes a subpath, which has the 0x80 bit
            // set; the toolkit type has no flag to keep it.
            switch (sdType & System.Drawing.Drawing2D.PathPointType.PathTypeMask)
            {
                case System.Drawing.Drawing2D.PathPointType.Start: return ANSBASE.Drawing.PathPointType.Start;
                case System.Drawing.Drawing2D.PathPointType.Line: return ANSBASE.Drawing.PathPointType.Line;
                case System.Drawing.Drawing2D.PathPointType.Bezier: return ANSBASE.Drawing.PathPointType.Bezier;
                // Unmatched values become -1 rather than throwing. The cast is unchecked so the
                // negative constant compiles for the enum. Callers must be ready for this value in
                // results.
                default: return unchecked((ANSBASE.Drawing.PathPointType)(-1));
            }
        }

        /// <summary>
        /// Converts PathPointType array from System.Drawing to Melmedex.UI.Toolkit.
        /// </summary>
        /// <param name="sdTypes">System.Drawing PathPointType array</param>
        /// <returns>Melmedex.UI.Toolkit PathPointType array</returns>
        public static ANSBASE.Drawing.PathPointType[] ConvertSDPathPointTypes(System.Drawing.Drawing2D.PathPointType[] sdTypes)
        {
            // A null array throws. An empty array gives an empty result. Each element is converted
            // on its own, so unmatched entries become -1 in place and the length is unchanged.
            int count = sdTypes.Length;
            ANSBASE.Drawing.PathPointType[] types = new ANSBASE.Drawing.PathPointType[count];
            for (int index = 0; index < count; ++index)
            {
                types[index] = ConvertSDPathPointType(sdTypes[index]);
            }
            return types;
        }

        /// <summary>
        /// Converts PathPointType array from System.Drawing to Melmedex.UI.Toolkit.
        /// </summary>
        /// <param name="sdTypes">System.Drawing byte array where each value represents a PathPointType</param>
        /// <returns>Melmedex.UI.Toolkit PathPointType array</returns>
        public static ANSBASE.Drawing.PathPointType[] ConvertSDPathPointTypes(byte[] sdTypes)
        {
            // This overload takes the raw byte form of path types. Each byte is cast to
            // PathPointType unchanged, so any flag bits are kept. A byte with flag bits therefore
            // follows the same mask and keeps its Line or Bezier type.
            int count = sdTypes.Length;
            ANSBASE.Drawing.PathPointType[] types = new ANSBASE.Drawing.PathPointType[count];
            for (int index = 0; index < count; ++index)
            {
                types[index] = ConvertSDPathPointType((System.Drawing.Drawing2D.PathPointType)sdTypes[index]);
            }
            return types;
        }

        /// <summary>
        /// Converts DashStyle from System.Drawing to Melmedex.UI.Toolkit.
        /// </summary>
        /// <param name="sdStyle">System.Drawing DashStyle</param>
        /// <returns>Melmedex.UI.Toolkit DashStyle</returns>
        public static ANSBASE.Drawing.DashStyle ConvertSDDashStyle(System.Drawing.Drawing2D.DashStyle sdStyle)
        {
            // Only the five named styles are mapped. Any other value, such as Custom, throws
            // ArgumentException.
            switch (sdStyle)
            {
                case System.Drawing.Drawing2D.DashStyle.Solid: return ANSBASE.Drawing.DashStyle.Solid;
                case System.Drawing.Drawing2D.DashStyle.Dash: return ANSBASE.Drawing.DashStyle.Dash;
                case System.Drawing.Drawing2D.DashStyle.Dot: return ANSBASE.Drawing.DashStyle.Dot;
                case System.Drawing.Drawing2D.DashStyle.DashDot: return ANSBASE.Drawing.DashStyle.DashDot;
                case System.Drawing.Drawing2D.DashStyle.DashDotDot: return ANSBASE.Drawing.DashStyle.DashDotDot;
            }

            throw new ArgumentException("Unsupported DashStyle");
        }

        /// <summary>
        /// Converts DashCap from System.Drawing to Melmedex.UI.Toolkit.
        /// </summary>
        /// <param name="sdStyle">System.Drawing DashCap</param>
        /// <returns>Melmedex.UI.Toolkit CapStyle</returns>
        public static ANSBASE.Drawing.CapStyle ConvertSDCapStyle(System.Drawing.Drawing2D.DashCap sdStyle)
        {
            // Flat and Round are mapped. Any other cap, such as Triangle, throws.
            switch (sdStyle)
            {
                case System.Drawing.Drawing2D.DashCap.Flat: return ANSBASE.Drawing.CapStyle.Flat;
                case System.Drawing.Drawing2D.DashCap.Round: return ANSBASE.Drawing.CapStyle.Round;
            }

            throw new ArgumentException("Unsupported CapStyle");
        }

        /// <summary>
        /// Converts LineJoin from System.Drawing to Melmedex.UI.Toolkit.
        /// </summary>
        /// <param name="sdStyle">System.Drawing LineJoin</param>
        /// <returns>Melmedex.UI.Toolkit JoinStyle</returns>
        public static ANSBASE.Drawing.JoinStyle ConvertSDJoinStyle(System.Drawing.Drawing2D.LineJoin sdStyle)
        {
            // Miter, Bevel and Round are mapped. Any other join, such as MiterClipped, throws.
            switch (sdStyle)
            {
                case System.Drawing.Drawing2D.LineJoin.Miter: return ANSBASE.Drawing.JoinStyle.Miter;
                case System.Drawing.Drawing2D.LineJoin.Bevel: return ANSBASE.Drawing.JoinStyle.Bevel;
                case System.Drawing.Drawing2D.LineJoin.Round: return ANSBASE.Drawing.JoinStyle.Round;
            }

            throw new ArgumentException("Unsupported JoinStyle");
        }

        #endregion
    }
}
