/*
 * Carries per-entry progress of an unpacking run, with a StopNow flag a handler can set.
 */
using System;

namespace Melmedex.Utilities.Archives
{
    public class UnarchiveProgressEventArgs : EventArgs
    {
        public int TotalEntries;
        public int EntryNumber;
        public string EntryPath;
        public bool EntryIsDirectory;
        public bool StopNow;
    }
}
