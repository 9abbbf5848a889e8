/*
 * Wraps a platform string format that UIFactory creates. The alignment and wrap-mode properties
 * read and write that object directly. ApplyAlignment turns one of nine positions into a vertical
 * and a horizontal alignment, and it sets them through these same properties. Dispose releases the
 * platform object, and InternalObject lets other toolkit types in this assembly pass it along.
 */
using Melmedex.UI.Toolkit.Drawing;
using System;
namespace Melmedex.UI.Toolkit.Drawing
{
    public class StringFormat : IDisposable
    {
        public StringFormat()
        {
            _stringFormat = UIFactory.newStringFormat();
        }

        public StringAlignment HorizontalAlignment
        {
            get
            {
                return _stringFormat.HorizontalAlignment;
            }
            set
            {
                _stringFormat.HorizontalAlignment = value;
            }
        }

        public StringAlignment VerticalAlignment
        {
            get
            {
                return _stringFormat.VerticalAlignment;
            }
            set
            {
                _stringFormat.VerticalAlignment = value;
            }
        }

        public StringTrimming Trimming
        {
            get
            {
                return StringTrimming.None;
            }
            set
            {
            }
        }

        public WordWrap WrapMode
        {
            get
            {
                return _stringFormat.WrapMode;
            }
            set
            {
                _stringFormat.WrapMode = value;
            }
        }

        /// <summary>
        /// The row of the position sets the vertical value: Top becomes Near, Middle becomes Center
        /// and Bottom becomes Far. The column sets the horizontal value: Left becomes Near, Center
        /// becomes Center and Right becomes Far. For example, BottomCenter sets VerticalAlignment
        /// to Far and HorizontalAlignment to Center. A value outside these nine cases matches no
        /// case and leaves both alignments unchanged.
        /// </summary>
        public void ApplyAlignment(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.TopLeft:
                    // Vertical is set before horizontal in every case. Both go through the
                    // properties, so each assignment reaches the platform format at once.
                    VerticalAlignment = Drawing.StringAlignment.Near;
                    HorizontalAlignment = Drawing.StringAlignment.Near;
                    break;
                case Alignment.TopCenter:
                    VerticalAlignment = Drawing.StringAlignment.Near;
                    HorizontalAlignment = Drawing.StringAlignment.Center;
                    break;
                case Alignment.TopRight:
                    VerticalAlignment = Drawing.StringAlignment.Near;
                    HorizontalAlignment = Drawing.StringAlignment.Far;
                    break;

                case Alignment.MiddleLeft:
                    VerticalAlignment = Drawing.StringAlignment.Center;
                    HorizontalAlignment = Drawing.StringAlignment.Near;
                    break;
                case Alignment.MiddleCenter:
                    VerticalAlignment = Drawing.StringAlignment.Center;
                    HorizontalAlignment = Drawing.StringAlignment.Center;
                    break;
                case Alignment.MiddleRight:
                    VerticalAlignment = Drawing.StringAlignment.Center;
                    HorizontalAlignment = Drawing.StringAlignment.Far;
                    break;

                case Alignment.BottomLeft:
                    VerticalAlignment = Drawing.StringAlignment.Far;
                    HorizontalAlignment = Drawing.StringAlignment.Near;
                    break;
                case Alignment.BottomCenter:
                    VerticalAlignment = Drawing.StringAlignment.Far;
                    HorizontalAlignment = Drawing.StringAlignment.Center;
                    break;
                case Alignment.BottomRight:
                    VerticalAlignment = Drawing.StringAlignment.Far;
                    HorizontalAlignment = Drawing.StringAlignment.Far;
                    break;
            }
        }

        /// <summary>
        /// Releases the wrapped platform format, which InternalObject still returns afterwards.
        /// </summary>
        public void Dispose()
        {
            _stringFormat.Dispose();
        }

        internal Melmedex.UI.Toolkit.Interfaces.Drawing.IStringFormat InternalObject
        {
            get
            {
                return _stringFormat;
            }
        }
        
        private Melmedex.UI.Toolkit.Interfaces.Drawing.IStringFormat _stringFormat;
    }
}
