/*
 * Splash screen control with an image and a write-only message, a settable status background
 * color, and Hide to dismiss it.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  using Utilities;
  public interface ISplashScreen : IControl
  {
    Drawing.IImage Image { get; set; }
    string Message { set; }

    void Hide();

    void SetCallbackObject(ISplashScreenCallback obj);

    /// <summary>
    /// Color resolves through the using Utilities directive placed inside the namespace.
    /// </summary>
    void SetStatusBackgroundColor(Color color);
  }
}
