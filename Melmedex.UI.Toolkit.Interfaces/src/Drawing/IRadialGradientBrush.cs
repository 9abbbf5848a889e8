namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    /// <summary>
    /// Adds no members of its own, but implementers must also provide Dispose.
    /// </summary>
    public interface IRadialGradientBrush : IBrush, System.IDisposable
    {
    }
}
