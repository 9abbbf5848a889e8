using System;
using Melmedex.UI.Toolkit.Interfaces.Drawing;
using SDI = System.Drawing;
using Melviren = Melmedex.UI.Toolkit.Drawing;
using Melmedex.UI.Toolkit.SD.UtilityFunctions;

namespace Melmedex.UI.Toolkit.SD
{
    /// <summary>
    /// StringFormat type. This class represents a wrapper to the SD StringFormat.
    /// Please refer to the SD documentation for implementation details.
    /// </summary>
    public class StringFormat : IStringFormat, IDisposable
    {
        /// <summary>
        /// Internal .NET StringFormat.
        /// </summary>
        private SDI.StringFormat _stringFormat;
        /// <summary>
        /// Internal implementation of the wrap mode.
        /// </summary>
        private Melviren.WordWrap _wrapMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="StringFormat"/> class.
        /// </summary>
        public StringFormat()
        {
            _stringFormat = new SDI.StringFormat();
            // NoWrap is set from the start to match the default WrapMode, which is the enum's zero
            // value.
            _stringFormat.FormatFlags |= SDI.StringFormatFlags.NoWrap;
        }

        #region IStringFormat Members
        /// <summary>
        /// Gets or sets the horizontal alignment of the text.
        /// </summary>
        /// <value>The horizontal alignment.</value>
        public Melviren.StringAlignment HorizontalAlignment
        {
            get { return DrawingFunctions.ConvertSDStringAlignment(_stringFormat.Alignment); }
            set { _stringFormat.Alignment = DrawingFunctions.ConvertMelvirenStringAlignment(value); }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the text.
        /// </summary>
        /// <value>The vertical alignment.</value>
        public Melviren.StringAlignment VerticalAlignment
        {
            get { return DrawingFunctions.ConvertSDStringAlignment(_stringFormat.LineAlignment); }
            set { _stringFormat.LineAlignment = DrawingFunctions.ConvertMelvirenStringAlignment(value); }
        }

        /// <summary>
        /// Gets or sets the word wrap mode for text. 
        /// </summary>
        /// <value>The text wrap mode.</value>
        public Melviren.WordWrap WrapMode
        {
            get { return _wrapMode; }
            set 
            {
                if (value == Melviren.WordWrap.Word)
                {
                    // Word wrapping only clears NoWrap and leaves Trimming as it was.
                    _stringFormat.FormatFlags &= ~SDI.StringFormatFlags.NoWrap;
                }
                else
                {
                    // Every mode other than Word turns trimming off and disables wrapping.
                    _stringFormat.Trimming = SDI.StringTrimming.None;
                    _stringFormat.FormatFlags |= SDI.StringFormatFlags.NoWrap;
                }
                // The requested value is stored as given, so the getter returns it even when it is
                // not Word.
                _wrapMode = value;
            }
        }

        /// <summary>
        /// Gets the internal .NET StringFormat.
        /// </summary>
        /// <value>The internal object.</value>
        public SDI.StringFormat InternalObject
        {
            get { return _stringFormat; }
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// Disposes the object.
        /// </summary>
        public void Dispose()
        {
            _stringFormat.Dispose();
        }
        #endregion
    }
}
