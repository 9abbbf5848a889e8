namespace Melmedex.UI
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using Melmedex.UI.Toolkit;

    /// <summary>
    /// Simple helper class to redirect diagnostic output to the list view
    /// used in the console view.  When a view is built, all System.Console
    /// diagnostics that are redirected to this class automatically append
    /// the contents of the text writer to its associated list view and prepend the
    /// calling context's type name.
    /// </summary>
    internal class ListViewWriter : TextWriter
    {
        /// <summary>
        /// The type of the last writer is kept only as a label prefix.
        /// </summary>
        private Type _activeType;
        private Melmedex.UI.Toolkit.ListView _lv;

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        public ListViewWriter(Melmedex.UI.Toolkit.ListView lv)
        {
            _lv = lv;
        }

        /// <summary>
        /// Returns the unicode encoding used by this text writer.
        /// </summary>
        public override Encoding Encoding
        {
            get { return Encoding.Unicode; }
        }
        /// <summary>
        /// Writes a single character to the underlying output console.
        /// </summary>
        /// <param name="value"></param>
        public override void Write(char value)
        {
            base.Write(value);
        }

        /// <summary>
        /// Writes a string to the underlying output console.
        /// </summary>
        /// <param name="value"></param>
        public override void Write(string value)
        {
            base.Write(value);
        }

        /// <summary>
        /// Writes the content of the passed character array to the underlying output console.
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="index"></param>
        /// <param name="count"></param>
        public override void Write(char[] buffer, int index, int count)
        {
            // Every Write overload here funnels into this one through the TextWriter base, so each
            // write becomes one list row per newline-separated piece, prefixed with the caller's
            // type name or "System".
            _activeType = CallingContextType();
            var str = new StringBuilder(count);
            str.Append(buffer, index, count);
            string text = str.ToString().Replace("\r\n", "\n");
            if (text.EndsWith("\n"))
            {
                text = text.Substring(0, text.Length - 1);
            }
            string[] lines = text.Split("\n".ToCharArray());
            foreach (string line in lines)
            {
                _lv.Items.Add((_activeType != null ? _activeType.FullName : "System") + ":" + line);
            }
        }

        private Type CallingContextType()
        {
            //very simple no real context checking
            //will return the first non ListViewWriter instance in the calling stack
            StackTrace t = new StackTrace();
            StackFrame[] frames = t.GetFrames();
            foreach (StackFrame frame in frames)
            {
                Type dt = frame.GetMethod().DeclaringType;
                // Frames from this writer and from System.* types are skipped, so the label names
                // the first application type that wrote to Console.
                if (dt == typeof(ListViewWriter) || dt.FullName.StartsWith("System."))
                {
                    continue;
                }

                return dt;
            }

            return null;
        }

        /// <summary>
        /// Redirects all diagnostics made through System.Console to the passed Melmedex.UI.Toolkit.ListView
        /// </summary>
        /// <param name="lv">The list view to write diagnostics to</param>
        private static void RedirectOutputToListView(Melmedex.UI.Toolkit.ListView lv)
        {
            var lvw = new ListViewWriter(lv);
            Console.SetOut(lvw);
        }

        /// <summary>
        /// Redirects all diagnostics made through System.Console to the
        /// default output stream
        /// </summary>
        private static void RedirectOutputToControl()
        {
            // AutoFlush makes restored console output appear immediately, without waiting for a
            // buffer flush.
            var sw = new StreamWriter(Console.OpenStandardOutput());
            sw.AutoFlush = true;
            Console.SetOut(sw);
        }
    }
}
