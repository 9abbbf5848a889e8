using System;
using System.Diagnostics;

namespace Melmedex.Utilities.MelvirenTiming
{
    /// <summary>
    /// Times the section of code it is created for: when disposed, it logs the section's name and elapsed time at
    /// debug level.
    /// </summary>
    public class TimerScope : IDisposable
    {
        private readonly string _name;
        private readonly Stopwatch _watch = Stopwatch.StartNew();

        public TimerScope(string name)
        {
            _name = name;
        }

        public void Dispose()
        {
            _watch.Stop();
            LogService.Debug("{0}: {1} ms", _name, _watch.ElapsedMilliseconds);
        }
    }
}
