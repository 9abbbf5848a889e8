using System;
using System.IO;

namespace Melmedex.Utilities.FormatWriter
{
    /// <summary>
    /// TSV Writer
    /// </summary>
    public class TsvWriter : DelimitedFormatWriter
    {
        /// <summary>
        /// The Separator
        /// </summary>
        public override Char Separator
        {
            get
            {
                // Quoting still keys on commas, so a TSV field containing a comma comes out in
                // quotes, while a field containing a tab is written as is.
                return '\t';
            }
        }

        /// <summary>
        /// The Commenter
        /// </summary>
        public override String Commenter
        {
            get
            {
                // Same prefix as CsvWriter, so comment lines look alike in both formats.
                return "# ";
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TsvWriter"/> class. 
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="appendMode">If true, the file (if it exists) will be appended to. If false, it will be overwritten.</param>
        public TsvWriter(String filePath, bool appendMode) : base(filePath, appendMode) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="TsvWriter"/> class. 
        /// </summary>
        /// <param name="s">The stream.</param>
        public TsvWriter(Stream s) : base(s) { }
    }
}
