using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Melmedex.Core.Locale;
using Melmedex.Utilities;

namespace Melmedex.UI
{
    // Single Reader Multiple Writer Queue.

    // Supports only one reader thread but allows arbitrary number of writing threads
    // including multiple re-entrance means a thread can call Enqueue recursively to
    // the same queue object. The items are processed FIFO at one time. The processing
    // thread is identified by a unique id put in each entry. While the processing is 
    // in progress subsequent request for Enqueue saves the item and returns immediately
    // after inheriting the processing thread's ID. So only one thread will be performing
    // processing at any given time.
    //
    // If we add a reader thread id recording mechanism a version of this code can
    // be written to allow multiple readers into the queue while still preserving
    // correct behavior with regards to executing delegates:
    //    - A non reader thread enqueues and waits until all reader threads in the queue
    //      are finished. 
    //    - A reader thread with re-entrant nature so subsequent enqueuing does not need
    //      to wait.
    //    - A reader thread that is called re-entrantly but because it is its creator
    //      instead of enqueuing it preferrs to create a thread and allow it to wait
    //      until the callee finishes before it returns.
    //    - Otherwise a reader thread always enqueuing and waits for its turn.
    // 
    class SRMWQueue<T> where T : class
    {
        Queue<Entry> _q = new Queue<Entry>();
        /// <summary>
        /// The sequence is static, so it is shared by every queue of the same T. It is incremented
        /// under a per-queue lock only.
        /// </summary>
        static int _seq;

        internal void Enqueue(T item, bool wait)
        {
            // One event per entry. Dequeue sets it after the item's delegate has run, whether or
            // not the delegate succeeded.
            ManualResetEvent handle = new ManualResetEvent(false);

            lock (((ICollection)_q).SyncRoot)
            {
                Entry entry = new Entry(++_seq, item, handle);
                _q.Enqueue(entry);
            }

            // There is a subtle race condition where a reader thread starts
            // to traverse the queue and checks this item before we get a
            // chance to lock and insert this new item. To recover from this
            // situation, we must keep sending new signal until the dequeue
            // call marks the item done while we keep waiting.
            do
            {
                // WaitOne(1) means the reader is woken again about every millisecond until the
                // item is done. With wait false the reader is woken exactly once.
                ThreadWaitNotifier.WakeUpThreads();
            } while (wait && !handle.WaitOne(1, false));
        }

        internal delegate void DequeueDelegate(T item);

        internal void Dequeue(DequeueDelegate del)
        {
            object syncRoot = ((ICollection)_q).SyncRoot;
            lock (syncRoot)
            {
                while (_q.Count != 0)
                {
                    Entry entry = _q.Dequeue();
                    T item = entry.Value;

                    // About to leave the queue. Unlocked now so arbitrary code may be called
                    // or arbitrary threads may be blocked and is unblocked while we are blocked
                    // on them. Upon return, lock the queue again to resume reading or be woken
                    // up by signal when new item is enqueued.
                    try
                    {
                        // The lock is released while the delegate runs, so writers, including
                        // re-entrant calls from inside the delegate, can enqueue without
                        // deadlocking. New items are picked up by this same loop.
                        Monitor.Exit(syncRoot);
                        del.DynamicInvoke(new object[] { item });
                    }
                    catch (Exception e)
                    {
                        // Exceptions are published and not rethrown, so one failing item does not
                        // stop the rest of the queue from draining.
                        UIManager.Instance.PublishException(e, Message.Format("Exception during call to ") + entry.Value, null);
                    }
                    finally
                    {
                        entry.Handle.Set();
                        Monitor.Enter(syncRoot);
                    }
                }
            }
        }

        internal class Entry
        {
            internal int Key;
            internal T Value;
            internal ManualResetEvent Handle;

            internal Entry(int key, T value, ManualResetEvent handle)
            {
                Key = key;
                Value = value;
                Handle = handle;
            }
        }

        internal bool IsEmpty
        {
            get
            {
                lock (((ICollection)_q).SyncRoot)
                {
                    return _q.Count == 0;
                }
            }
        }
    }
}
