/*
 * Tick source with Start, Stop, Interval and Enabled, delivering OnTick to the callback object; it
 * is disposable and carries a tag.
 */
using System;

namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ITimer : ITag, IDisposable
  {
    void Start();
    void Stop();
    int Interval { get; set; }
		bool Enabled { get; set; }

    void SetCallbackObject(ITimerCallback obj);
  }

  public interface ITimerCallback
  {
    void OnTick(EventArgs args);
  }
}
