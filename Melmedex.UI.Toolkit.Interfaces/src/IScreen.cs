/*
 * Describes one display and also exposes the primary screen and the array of all screens, so a
 * single instance answers both per-screen and system-wide queries.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface IScreen
  {
    int NumberOfScreens { get; }
    IScreen PrimaryScreen { get; }
    IScreen[] Screens { get; }
    Melmedex.UI.Toolkit.Drawing.Rectangle Bounds { get; }
    Melmedex.UI.Toolkit.Drawing.Rectangle WorkingArea { get; }
  }
}
