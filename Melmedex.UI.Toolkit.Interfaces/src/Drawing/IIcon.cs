/*
 * Declares a disposable icon handle that has only a Tag slot for caller data besides Dispose.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface IIcon : System.IDisposable
    {
        object Tag { get; set; }
    }
}
