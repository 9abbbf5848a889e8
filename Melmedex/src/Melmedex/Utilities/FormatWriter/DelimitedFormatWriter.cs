using System.Diagnostics.CodeAnalysis;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Melmedex.Utilities.FormatWriter
{
    /// <summary>
    /// Abstract class to write delimited file format
    /// </summary>
    public abstract class DelimitedFormatWriter : IDisposable
    {
        /// <summary>
        /// Abstract field to define the separator
        /// </summary>
        public abstract char Separator { get; }

        /// <summary>
        /// Abstract field to define the commenter
        /// </summary>
        public abstract String Commenter { get; }

        /// <summary>
        /// Stream writer
        /// </summary>
        protected StreamWriter _sw;

        /// <summary>
        /// Initializes a new instance of the <see cref="DelimitedFormatWriter"/> class. 
        /// </summary>
        protected DelimitedFormatWriter(String filePath, bool appendMode)
        {
            // UTF8 here writes a byte order mark at the start of a new file. AutoFlush pushes
            // every write straight to the file, so nothing is lost if the writer is never
            // disposed, at the cost of speed.
            _sw = new StreamWriter(filePath, appendMode, Encoding.UTF8) { AutoFlush = true };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DelimitedFormatWriter"/> class. 
        /// </summary>
        protected DelimitedFormatWriter(Stream s)
        {
            // This writer owns the stream: Dispose closes the StreamWriter and therefore the
            // stream passed in.
            _sw = new StreamWriter(s, Encoding.UTF8) { AutoFlush = true };
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DelimitedFormatWriter"/> class. 
        /// </summary>
        protected DelimitedFormatWriter(StreamWriter sw)
        {
            // The given writer is used as is, keeping its encoding and flush settings, and Dispose
            // will close it.
            _sw = sw;
        }


        /// <summary>
        /// StreamWriter for this writer
        /// </summary>
        public StreamWriter StreamWriter { get { return _sw; } }

        /// <summary>
        /// Closes the underlying stream
        /// </summary>
        public void Dispose()
        {
            if (_sw != null)
            {
                // After this, _sw is null, so any later write throws NullReferenceException;
                // calling Dispose again does nothing.
                _sw.Close();
                _sw = null;
            }
        }

        #region write

        /// <summary>
        /// Writes the line fields.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public virtual void WriteLineFields(LineFields fields)
        {
            if (fields != null)
            {
                Int32 i = 0;
                // For an empty list this is -1, so no separator is written and the line is just a
                // newline.
                Int32 lastIndex = fields.Count - 1;

                foreach (String field in fields)
                {
                    if (field != null)
                    {
                        String fieldStr = field;
                        // Quoting checks for a comma only, never for Separator. With a tab
                        // separator, a field containing a comma is still quoted, and one
                        // containing a tab is not.
                        if (field.Contains(",") || field.Contains("\"") || field.Contains("\r") || field.Contains("\n"))
                        {
                            // Embedded quotes are doubled before the value is wrapped in quotes,
                            // e.g. a"b becomes "a""b".
                            fieldStr = fieldStr.Replace("\"", "\"\"");
                            fieldStr = fieldStr.Insert(0, "\"");
                            fieldStr = fieldStr.Insert(fieldStr.Count(), "\"");
                        }
                        // A null field writes nothing but still gets its separator, so a, null, b
                        // becomes "a,,b".
                        _sw.Write(fieldStr);
                    }

                    if (i != lastIndex)
                    {
                        _sw.Write(Separator);
                    }

                    ++i;
                }
            }
            // Reached even when fields is null, so null produces a blank line.
            _sw.WriteLine();
        }

        /// <summary>
        /// Writes the commented line fields.
        /// </summary>
        /// <param name="fields">The fields.</param>
        public virtual void WriteLineFields(CommentedLineFields fields)
        {
            // The prefix is written first and the fields follow on the same line, e.g. "# a,b".
            _sw.Write(Commenter);
            // The cast picks the plain overload; without it this method would call itself forever.
            WriteLineFields((LineFields)fields);
        }

        /// <summary>
        /// Writes the line fields.
        /// </summary>
        /// <param name="rows">The rows.</param>
        public void WriteLineFields(IEnumerable<LineFields> rows)
        {
            foreach (LineFields lineFields in rows)
            {
                // The overload is chosen at compile time, so the runtime type is tested here to
                // make commented rows get their prefix.
                CommentedLineFields commentedLineFields = lineFields as CommentedLineFields;
                if (commentedLineFields != null)
                {
                    WriteLineFields(commentedLineFields);
                }
                else
                {
                    WriteLineFields(lineFields);
                }
            }
        }

        /// <summary>
        /// Writes the commented line.
        /// </summary>
        /// <param name="singleTextField">The text.</param>
        public void WriteCommentedLine(String singleTextField)
        {
            String result = Commenter;
            // Null or empty text still writes the prefix alone, matching WriteCommentedLine().
            if (!String.IsNullOrEmpty(singleTextField))
            {
                result += singleTextField;
            }
            WriteLine(result);
        }

        /// <summary>
        /// Writes an empty commented line.
        /// </summary>
        public void WriteCommentedLine()
        {
            WriteLine(Commenter);
        }

        /// <summary>
        /// Gets the current date and time string.
        /// </summary>
        /// <returns>Returns the date</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo", MessageId = "System.DateTime.ToString", Justification = "Date/time string isn't meant for localization")]
        public String GetCurrentDateAndTimeString()
        {
            // Formatted with the invariant culture, so the date text is the same on every machine.
            return DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Local).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the commented date line.
        /// </summary>
        public void WriteCommentedDateLine()
        {
            WriteLine(Commenter + GetCurrentDateAndTimeString());
        }

        /// <summary>
        /// Writes the line.
        /// </summary>
        /// <param name="singleTextField">The text.</param>
        public virtual void WriteLine(String singleTextField)
        {
            _sw.WriteLine(singleTextField);
        }
        #endregion
    }
}
