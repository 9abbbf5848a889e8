/*
 * Measures a block of code as one profile entry. The constructor takes a fresh id, starts a
 * stopwatch and reads the current thread's kernel and user times. End, or Dispose, reads those
 * times again and writes a single line with the differences. Entries carry a parent id, so lines
 * can be linked into a tree. All entries share one id counter and one output writer, and lines
 * from several threads are written under one lock.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Times a section of code and writes one profile line per entry,
    /// with the entry's id, name, parent id, elapsed time and thread cpu time.
    /// </summary>
    public class HierarchicalProfileEntry : IDisposable
    {
        public const long NoParent = -1;

        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThread")]
        private static extern IntPtr GetCurrentThread();

        [DllImport("kernel32.dll", EntryPoint = "GetThreadTimes")]
        private static extern bool GetThreadTimes(IntPtr hThread, out long lpCreationTime, out long lpExitTime,
            out long lpKernelTime, out long lpUserTime);

        /// <summary>
        /// The first id handed out is 1, because Interlocked.Increment returns the new value; the
        /// null entry's -1 cannot clash with it.
        /// </summary>
        private static long _nextId = 0;

        private static TextWriter _dest = Console.Out;

        private static object _outLock = new object();

        private readonly long _id;
        private string _name = "(?)";
        private readonly long _parent;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private readonly long _startKernelTime;
        private readonly long _startUserTime;
        private readonly bool _isNullEntry;

        private static long nextId()
        {
            return Interlocked.Increment(ref _nextId);
        }

        /// <summary>
        /// The text output that profile lines are written to.
        /// Setting null redirects output to the Console.
        /// </summary>
        public static TextWriter ProfileDestination
        {
            get
            {
                // Console output is reported as null, matching the setter, which maps null back to
                // the console.
                if (Object.ReferenceEquals(_dest, Console.Out))
                    return null;
                else
                    return _dest;
            }
            set
            {
                // The old writer is flushed before it is replaced, so lines it buffered are
                // written out.
                _dest.Flush();
                if (value != null)
                    _dest = value;
                else
                    _dest = Console.Out;
            }
        }

        /// <summary>
        /// Write profile text to output
        /// </summary>
        internal static void WriteProfileLine(string format, params object[] args)
        {
            // The lock keeps lines written at the same time on different threads from mixing on
            // one writer.
            Monitor.Enter(_outLock);
            try
            {
                _dest.WriteLine(format, args);
            }
            finally
            {
                Monitor.Exit(_outLock);
            }
        }

        public HierarchicalProfileEntry(long parent)
        {
            _id = nextId();
            _parent = parent;
            _stopwatch.Start();
            long creationTime, exitTime;
            // GetCurrentThread gives a pseudo-handle for the calling thread, so the cpu figures
            // belong to this thread. End gives a meaningful cpu figure only when it runs on the
            // thread that created the entry.
            GetThreadTimes(GetCurrentThread(), out creationTime, out exitTime, out _startKernelTime, out _startUserTime);
        }

        public HierarchicalProfileEntry(long parent, string name)
            : this(parent)
        {
            _name = name;
        }

        // Entry that does nothing when ended
        private HierarchicalProfileEntry()
        {
            // This entry never starts its stopwatch or reads thread times; End returns at once for
            // it.
            _id = -1;
            _parent = NoParent;
            _isNullEntry = true;
        }

        public static HierarchicalProfileEntry NullEntry
        {
            // Each read returns a new instance.
            get { return new HierarchicalProfileEntry(); }
        }

        public long Id
        {
            get { return _id; }
        }

        public string Name
        {
            set { _name = value; }
        }

        public bool IsNullEntry
        {
            get { return _isNullEntry; }
        }

        public void Dispose()
        {
            End();
        }

        public void End()
        {
            // nothing to do?
            if (_isNullEntry)
                return;

            _stopwatch.Stop();

            long creationTime, exitTime, kernelTime, userTime;
            GetThreadTimes(GetCurrentThread(), out creationTime, out exitTime, out kernelTime, out userTime);
            // Times are reported in units of 100-nanoseconds.

            long elapsedUser = (userTime - _startUserTime) / 10000;
            // Integer division by 10000 turns 100 ns units into whole milliseconds and truncates:
            // 250000 gives 25 ms, and 9999 gives 0.
            long elapsedKernel = (kernelTime - _startKernelTime) / 10000;

            WriteProfileLine("ProflEnt: {0} '{1}': parent {2}: elapsed {3} ms: cpu {4} + {5} ms",
                _id, sanitiseName(_name), _parent, _stopwatch.ElapsedMilliseconds, elapsedUser, elapsedKernel);
        }

        private string sanitiseName(string name)
        {
            // Single quotes become double quotes, so the name cannot close the quotes around it in
            // the line. A newline becomes the two characters \n and carriage returns are dropped,
            // so each entry stays on one line. For example, it's followed by CR LF and ok is
            // written as it"s\nok.
            return name.Replace('\'', '"').Replace("\n", "\\n").Replace("\r", "");
        }
    }
}
