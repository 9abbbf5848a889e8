using System;
using System.IO;

namespace Melmedex.Utilities.FormatWriter
{
    /// <summary>
    /// CSV Writer
    /// </summary>
    public class CsvWriter : DelimitedFormatWriter
    {
        /// <summary>
        /// The Separator
        /// </summary>
        public override Char Separator
        {
            get
            {
                // A field holding a comma or quote is quoted by the base writer, so a comma inside
                // a value does not split it.
                return ',';
            }
        }

        /// <summary>
        /// The Commenter
        /// </summary>
        public override String Commenter
        {
            get
            {
                // Commented rows begin with this prefix, and the remaining fields are still
                // comma-separated after it.
                return "# ";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriter"/> class. 
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="appendMode">If true, the file (if it exists) will be appended to. If false, it will be overwritten.</param>
        public CsvWriter(String filePath, Boolean appendMode) : base(filePath, appendMode) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvWriter"/> class. 
        /// </summary>
        /// <param name="s">The stream.</param>
        public CsvWriter(Stream s) : base(s) { }
    }
}
