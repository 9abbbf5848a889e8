/*
 * Declares a single-color brush whose Color can be changed after creation.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface ISolidBrush : IBrush, System.IDisposable
    {
        Melmedex.Utilities.Color Color
        {
            get;
            set;
        }
    }
}
