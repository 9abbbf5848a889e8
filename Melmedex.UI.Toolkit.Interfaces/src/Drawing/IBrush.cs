namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    /// <summary>
    /// A backend brush that fills shapes.
    /// </summary>
    public interface IBrush
    {
    }
}
