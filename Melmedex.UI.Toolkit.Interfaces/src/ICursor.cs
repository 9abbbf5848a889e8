/*
 * Disposable cursor with a Tag, a Current cursor, a Point Position and equality against another
 * ICursor.
 */
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface ICursor : System.IDisposable
    {
        object Tag { get; set; }

        ICursor Current { get; set; }

        Point Position { get; set; }

        bool Equals(ICursor curs);
    }
}
