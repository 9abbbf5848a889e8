using System;
using Melmedex.Core.Addins;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Preference;
using Melmedex.Core.Project;

namespace Melmedex.Core.Commands
{
    /// <summary>What every command context offers: the project to read and the commands to run.</summary>
    public interface IQueryContext : IExecutionContext, IReadLockContainer
    {
        new ProjectModel Project { get; }
        AddinManager AddinManager { get; }
        QueryPreferences QueryPreferences { get; }
        EditabilityManager EditabilityManager { get; }
        Melmedex.Utilities.Apip.IApipService ApipService { get; }

        /// <summary>Holds the project for reading until disposed.</summary>
        IDisposable ContainerReadLockRecursive(DataContainerReference container);

        /// <summary>Runs the named command with arguments given as name, value pairs.</summary>
        CommandAsyncResult InvokeAsync(string commandName, params object[] arguments);
        CommandAsyncResult InvokeAsync(string commandName, CommandManager.ArgDictionary arguments);
    }
}
