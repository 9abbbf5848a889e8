/*
 * Tracks one command run. Complete stores the result or error, sets a manual-reset event and calls
 * the queued handlers, and Wait blocks on that event. Subscribing and completing both lock the
 * event object, so each handler is either queued before Complete takes the list or called directly
 * with the stored reason. It is never called twice and never missed. Wait wraps any error in
 * CommandFailedException unless it already is one.
 */
using System;
using System.Threading;

namespace Melmedex.Core.Commands
{
    /// <summary>
    /// The outcome of a command run: Wait returns its result (or throws why it failed); a
    /// completion handler added after the command completed is called at once.
    /// </summary>
    public class CommandAsyncResult
    {
        /// <summary>Is told when a long command hands control back to its caller and takes it again.</summary>
        public interface ISuspendResumeCommands
        {
            void Suspend(CommandAsyncResult sender);
            void Resume(CommandAsyncResult sender);
            void Complete(CommandAsyncResult sender);
        }

        /// <summary>
        /// Once set, it stays set, so IsCompleted and Wait succeed at once for every later caller.
        /// </summary>
        private readonly ManualResetEvent _done = new ManualResetEvent(false);
        private CommandCompletionHandler _onCompletion;
        private CommandCompletionReason _reason;

        public CommandAsyncResult(string commandName)
        {
            CommandName = commandName;
        }

        public string CommandName { get; private set; }
        public object Result { get; private set; }
        public Exception Error { get; private set; }

        public bool IsCompleted
        {
            // A zero timeout only polls the event; it never blocks.
            get { return _done.WaitOne(0); }
        }

        public event CommandCompletionHandler OnCompletion
        {
            add
            {
                bool completed;
                lock (_done)
                {
                    completed = IsCompleted;
                    if (!completed)
                        _onCompletion += value;
                }
                // A late subscriber is called on its own thread, outside the lock, with the reason
                // Complete stored.
                if (completed)
                    value(this, new CommandCompletionEventArgs(_reason));
            }
            remove
            {
                lock (_done)
                    _onCompletion -= value;
            }
        }

        public object Wait()
        {
            _done.WaitOne();
            if (Error != null)
                throw Error is CommandFailedException ? Error : new CommandFailedException(CommandName, Error);
            return Result;
        }

        internal void Complete(object result, Exception error)
        {
            CommandCompletionHandler handlers;
            lock (_done)
            {
                Result = result;
                Error = error;
                // Any OperationCanceledException, including derived types, counts as Cancelled.
                // Every other error counts as Failure.
                _reason = error == null ? CommandCompletionReason.Success
                    : error is OperationCanceledException ? CommandCompletionReason.Cancelled : CommandCompletionReason.Failure;
                // The event is set while the lock is held, so from then on subscribers see
                // IsCompleted and no longer join the list taken below.
                _done.Set();
                handlers = _onCompletion;
                // Clearing the list means each queued handler is called at most once. The handlers
                // are then called outside the lock.
                _onCompletion = null;
            }
            if (handlers != null)
                handlers(this, new CommandCompletionEventArgs(_reason));
        }
    }
}
