/*
 * Base for toolkit brushes: a subclass sets the protected GDI+ brush, the toolkit Graphics reads
 * it through SDBrush, and Dispose releases it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Melmedex.Utilities;


namespace Melmedex.UI.Toolkit.SD
{
    public abstract class Brush
    {
        protected System.Drawing.Brush _brush;

        internal System.Drawing.Brush SDBrush
        {
            get { return _brush; }
        }

        public void Dispose()
        {
            _brush.Dispose();
        }

        protected Brush()
            : base()
        { }

    }
    
    
}
