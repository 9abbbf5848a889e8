/*
 * Implements the command context by forwarding to the kernel and its CommandManager. Project,
 * add-ins, events and session come from the kernel; commands and undo history come from the
 * manager. InvokeAsync turns a flat name, value list into arguments and runs the command through
 * CommandManager.Invoke with this context. InvokeUndo and InvokeRedo wrap the manager's Undo and
 * Redo in an already completed result, so their errors surface through Wait. Execution adapters
 * added here are consulted by every command run in this context.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Addins;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Events;
using Melmedex.Core.Messaging;
using Melmedex.Core.Persistence;
using Melmedex.Core.Preference;
using Melmedex.Core.Project;

namespace Melmedex.Core.Commands
{
    /// <summary>The kernel's own command context: every command of the program runs in it.</summary>
    public class RootCommandContext : IFullContext, IExecutionContext
    {
        private readonly Kernel _kernel;
        private readonly CommandManager _commands;
        /// <summary>
        /// Guarded by locking on itself, both when adapters are added and when they are copied for
        /// a run.
        /// </summary>
        private readonly List<CommandExecutionAdapter> _adapters = new List<CommandExecutionAdapter>();
        private readonly EditabilityManager _editability = new EditabilityManager();

        internal RootCommandContext(Kernel kernel, CommandManager commands)
        {
            _kernel = kernel;
            _commands = commands;
        }

        public ProjectModel Project
        {
            get { return _kernel.Project; }
        }

        IReadDataModel IExecutionContext.Project
        {
            get { return _kernel.Project; }
        }

        public QueryPreferences QueryPreferences
        {
            // A new wrapper around the kernel's preferences on every access.
            get { return new QueryPreferences(_kernel.Preferences); }
        }

        public EditabilityManager EditabilityManager
        {
            get { return _editability; }
        }

        /// <summary>The usage-report service the utilities' container provides.</summary>
        public Melmedex.Utilities.Apip.IApipService ApipService
        {
            get
            {
                // Resolved again on each access from the scope of the utilities module's
                // container.
                return Autofac.ResolutionExtensions.Resolve<Melmedex.Utilities.Apip.IApipService>(
                    Melmedex.Utilities.Ioc.ModuleRegister.GetOrExtendBuilderFor<Melmedex.Utilities.Ioc.UtilitiesModule>().Scope);
            }
        }

        public AddinManager AddinManager
        {
            get { return _kernel.AddinManager; }
        }

        public EventManager EventManager
        {
            get { return _kernel.EventManager; }
        }

        public CommandManager CommandManager
        {
            get { return _commands; }
        }

        public Melmedex.Utilities.ApplicationConfiguration ApplicationConfiguration
        {
            get { return Melmedex.Utilities.ApplicationConfiguration.DefaultConfiguration; }
        }

        public Session Session
        {
            get { return _kernel.Session; }
        }

        public PersistenceContext PersistenceContext
        {
            // Always null in this context.
            get { return null; }
        }

        internal IList<CommandExecutionAdapter> ExecutionAdapters
        {
            // Returns a copy, so a run can enumerate the adapters while others are being added.
            get { lock (_adapters) return new List<CommandExecutionAdapter>(_adapters); }
        }

        public IDisposable ContainerReadLock(DataContainerReference container)
        {
            // Both read locks cover the whole project; the container argument plays no part.
            return _kernel.Project.ReadLock();
        }

        public IDisposable ContainerReadLockRecursive(DataContainerReference container)
        {
            return _kernel.Project.ReadLock();
        }

        public CommandAsyncResult InvokeAsync(string commandName, params object[] arguments)
        {
            var args = new CommandManager.ArgDictionary();
            // Example: ("FilePath", "a.py", "x") sets only FilePath, and the unpaired trailing
            // item is dropped. A later pair with the same name overwrites an earlier one, and a
            // non-string name throws an InvalidCastException here.
            for (int i = 0; i + 1 < arguments.Length; i += 2)
                args[(string)arguments[i]] = arguments[i + 1];
            return InvokeAsync(commandName, args);
        }

        public CommandAsyncResult InvokeAsync(string commandName, CommandManager.ArgDictionary arguments)
        {
            // A null dictionary becomes an empty one, so bodies can always read arguments.
            return _commands.Invoke(this, commandName, arguments ?? new CommandManager.ArgDictionary());
        }

        public bool CanUndo()
        {
            return _commands.CanUndo();
        }

        public bool CanRedo()
        {
            return _commands.CanRedo();
        }

        public string NextUndoName()
        {
            return _commands.NextUndoName();
        }

        public string NextRedoName()
        {
            return _commands.NextRedoName();
        }

        public CommandAsyncResult InvokeUndo()
        {
            // The result is named "Undo". Its Wait throws when there was nothing to undo or the
            // step failed.
            return Run("Undo", _commands.Undo);
        }

        public CommandAsyncResult InvokeRedo()
        {
            return Run("Redo", _commands.Redo);
        }

        public void AddExecutionAdapter(CommandExecutionAdapter adapter)
        {
            lock (_adapters)
                _adapters.Add(adapter);
        }

        private static CommandAsyncResult Run(string name, Action action)
        {
            var result = new CommandAsyncResult(name);
            try
            {
                // The action runs here on the caller's thread, so the result is complete when it
                // is returned.
                action();
                result.Complete(null, null);
            }
            catch (Exception e)
            {
                result.Complete(null, e);
            }
            return result;
        }
    }
}
