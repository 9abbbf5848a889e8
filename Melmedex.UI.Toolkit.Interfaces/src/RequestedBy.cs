namespace Melmedex.UI.Toolkit.Interfaces
{
  /// <summary>
  /// Tells whether an action came from the mouse or the keyboard. Unknown is 0, so it is the
  /// default value.
  /// </summary>
  public enum RequestedBy : int
  {
    Unknown = 0,
    Mouse = 1,
    Keyboard = 2,
    // Other names callers use for the same sources.
    KeyBoard = Keyboard,
    MouseRightClick = Mouse
  };
}
