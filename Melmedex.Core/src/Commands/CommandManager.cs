/*
 * Holds command specs by name and runs them. Invoke looks up the spec, lets each execution adapter
 * of the context shape the run, and calls the body under _runLock while the context is the
 * thread's current context. The run happens before Invoke returns, so the returned result is
 * already complete, and exceptions from the body are stored in it rather than thrown. The undo and
 * redo lists act as stacks guarded by the _undo lock. Undo and Redo move one entry between them
 * and run its action under _runLock, so it never overlaps a command body.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Events;

namespace Melmedex.Core.Commands
{
    /// <summary>
    /// Keeps the commands by name and runs them, one at a time, in a context; keeps the undo / redo
    /// history of the commands that can be undone.
    /// </summary>
    public class CommandManager
    {
        /// <summary>Command arguments by name.</summary>
        public class ArgDictionary : Dictionary<string, object>
        {
            /// <summary>
            /// A missing key, a stored null or a value of another type all give default(T).
            /// Example: with "Count" = 5, Get&lt;string&gt;("Count") returns null.
            /// </summary>
            public T Get<T>(string name)
            {
                object value;
                return TryGetValue(name, out value) && value is T ? (T)value : default(T);
            }
        }

        /// <summary>
        /// Registering a name that already exists replaces its spec.
        /// </summary>
        private readonly Dictionary<string, CommandSpec> _commands = new Dictionary<string, CommandSpec>();
        /// <summary>
        /// The last element of each list is the top of its stack.
        /// </summary>
        private readonly List<UndoEntry> _undo = new List<UndoEntry>();
        private readonly List<UndoEntry> _redo = new List<UndoEntry>();
        /// <summary>
        /// Monitor locks are re-entrant, so a command body that invokes another command on the same
        /// thread runs it without deadlocking.
        /// </summary>
        private readonly object _runLock = new object();

        public CommandManager(Kernel kernel)
        {
            Kernel = kernel;
            RootContext = new RootCommandContext(kernel, this);
        }

        public Kernel Kernel { get; private set; }

        public RootCommandContext RootContext { get; private set; }

        /// <summary>At most this many steps can be undone.</summary>
        public int UndoLimit
        {
            get { return 100; }
        }

        public void Register(CommandSpec spec)
        {
            lock (_commands)
                _commands[spec.Name] = spec;
        }

        public CommandSpec GetCommand(string name)
        {
            CommandSpec spec;
            lock (_commands)
                return _commands.TryGetValue(name, out spec) ? spec : null;
        }

        internal CommandAsyncResult Invoke(RootCommandContext context, string name, ArgDictionary args)
        {
            var result = new CommandAsyncResult(name);
            CommandSpec spec = GetCommand(name);
            // An unknown name gives a result that is already failed, so Wait throws a
            // CommandFailedException around the InvalidOperationException.
            if (spec == null)
            {
                result.Complete(null, new InvalidOperationException(string.Format("Unknown command \"{0}\"", name)));
                return result;
            }
            object value = null;
            Exception error = null;
            lock (_runLock)
            {
                var configuration = new InvokeConfiguration();
                // Adapters run in the order they were added, each receiving the configuration the
                // previous one returned. They run outside the try, so an adapter's exception is
                // thrown to the caller.
                foreach (CommandExecutionAdapter adapter in context.ExecutionAdapters)
                    configuration = adapter.PrepareInvokeConfiguration(configuration, name, args, spec);
                if (configuration.ProgressMonitor != null)
                    configuration.ProgressMonitor.BeginTask(name, 1);
                try
                {
                    // Disposing the scope pops the context even when the body throws.
                    using (CurrentContext.Use(context))
                        value = spec.Body(context, args);
                }
                catch (Exception e)
                {
                    // Unwraps reflection's wrapper so the stored error is the body's own
                    // exception.
                    error = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                }
                // Because the body's exception was caught, the monitor is closed after both
                // success and failure.
                if (configuration.ProgressMonitor != null)
                    configuration.ProgressMonitor.Done();
            }
            // Completion happens after _runLock is released, so completion handlers never run
            // while it is held.
            result.Complete(value, error);
            return result;
        }

        /// <summary>Records a step that was just done; the steps undone before it can no longer be redone.</summary>
        public void RecordUndo(UndoEntry entry)
        {
            lock (_undo)
            {
                _undo.Add(entry);
                // Example: recording the 101st entry drops the oldest, keeping 100.
                if (_undo.Count > UndoLimit)
                    _undo.RemoveAt(0);
                // A new step empties the redo list.
                _redo.Clear();
            }
        }

        public void ClearHistory()
        {
            lock (_undo)
            {
                _undo.Clear();
                _redo.Clear();
            }
        }

        internal bool CanUndo()
        {
            lock (_undo)
                return _undo.Count > 0;
        }

        internal bool CanRedo()
        {
            lock (_undo)
                return _redo.Count > 0;
        }

        internal string NextUndoName()
        {
            lock (_undo)
                return _undo.Count > 0 ? _undo[_undo.Count - 1].Name : null;
        }

        internal string NextRedoName()
        {
            lock (_undo)
                return _redo.Count > 0 ? _redo[_redo.Count - 1].Name : null;
        }

        /// <summary>Undoes the last step and offers it for redo.</summary>
        internal void Undo()
        {
            UndoEntry entry;
            lock (_undo)
            {
                if (_undo.Count == 0)
                    throw new InvalidOperationException("Nothing to undo");
                entry = _undo[_undo.Count - 1];
                // The entry leaves the undo list before its action runs. If the action throws, it
                // is not added to the redo list.
                _undo.RemoveAt(_undo.Count - 1);
            }
            lock (_runLock)
                entry.Undo();
            lock (_undo)
                _redo.Add(entry);
            // Published only after the action succeeded, with the entry's name.
            Kernel.EventManager.PublishAndWait(new StandardEvent("Undo", "Project", entry.Name));
        }

        /// <summary>Redoes the last undone step and offers it for undo again.</summary>
        internal void Redo()
        {
            UndoEntry entry;
            lock (_undo)
            {
                if (_redo.Count == 0)
                    throw new InvalidOperationException("Nothing to redo");
                entry = _redo[_redo.Count - 1];
                _redo.RemoveAt(_redo.Count - 1);
            }
            lock (_runLock)
                entry.Redo();
            // Added back directly, not through RecordUndo, so the redo list is kept and the limit
            // is not applied.
            lock (_undo)
                _undo.Add(entry);
            Kernel.EventManager.PublishAndWait(new StandardEvent("Redo", "Project", entry.Name));
        }
    }
}
