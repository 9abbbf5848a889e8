using System;

namespace Melmedex.Core.Events
{
    /// <summary>How a running task may be stopped.</summary>
    [Flags]
    public enum ProgressStopping
    {
        None = 0,
        Abort = 1,
        Interrupt = 2,
        BothInterruptAndAbort = Abort | Interrupt
    }
}
