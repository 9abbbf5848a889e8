/*
 * Declares a brush that blends from StartColor to EndColor. As an IBrush, it is accepted by every
 * IGraphics fill method.
 */
namespace Melmedex.UI.Toolkit.Interfaces.Drawing
{
    public interface ILinearGradientBrush : IBrush, System.IDisposable
    {
        Melmedex.Utilities.Color StartColor
        {
            get;
            set;
        }

        Melmedex.Utilities.Color EndColor
        {
            get;
            set;
        }
    }
}
