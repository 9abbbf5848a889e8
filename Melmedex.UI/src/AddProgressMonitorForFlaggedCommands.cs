using System;
using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Utilities;


namespace Melmedex.UI
{
    /// <summary>
    /// An execution adapater that provides a progress monitor to all command invocations containing a
    /// CommandSpec with ShowProgress = true, if a progress monitor is not already provided. 
    /// This adapter is in effect when the Framework.ShowProgressOnScriptRun is enabled.
    /// </summary>
    internal class AddProgressMonitorForFlaggedCommands : CommandExecutionAdapter
    {
        private bool _blockUserCancellation;

        /// <summary>
        /// Script execution config is either enabled ON or OFF once during Framework startup
        /// </summary>
        private Lazy<Melmedex.Utilities.FeatureState> _autoProgress = Features.GetLazyFeatureState("Framework.ShowProgressOnScriptRun");

        public AddProgressMonitorForFlaggedCommands(bool blockUserCancellation = false)
        {
            _blockUserCancellation = blockUserCancellation;
        }


        public static AddProgressMonitorForFlaggedCommands Install(IProtectedContext context)
        {
            var result = new AddProgressMonitorForFlaggedCommands();
            context.AddExecutionAdapter(result);

            return result;

        }


        #region Public Methods

        /// <summary>
        /// Disables ability to cancel the script execution.
        /// </summary>
        public IDisposable BlockUserCancellation()
        {
            // Restores the earlier value rather than false, so nested scopes unwind correctly.
            bool origValue = _blockUserCancellation;
            _blockUserCancellation = true;
            return new ScopedOperation(() =>
            {
                _blockUserCancellation = origValue;
            });
        }


        public override Melmedex.Core.Commands.InvokeConfiguration PrepareInvokeConfiguration(Melmedex.Core.Commands.InvokeConfiguration invokeConfiguration, string activityName, System.Collections.Generic.IDictionary<string, object> arguments, Melmedex.Core.Commands.CommandSpec commandSpec)
        {
            // Without an event manager no monitor is attached and the configuration passes through
            // unchanged.
            if (UIManager.Instance.EventManager == null)
            {   // Not set up for progress monitoring.
                return invokeConfiguration;
            }

            if (_autoProgress.Value.IsEnabled && // if autoProgress is enabled and 
                commandSpec.ShowProgress &&       // the commandspec is showing progress, and
                invokeConfiguration.ProgressMonitor == null) // the configuration does not already have one:
            {
                // Create a lazily initialized progress monitor
                ProgressMonitor monitor = new ProgressMonitor();
                if (_blockUserCancellation)
                {
                    monitor.BlockUserCancellation();
                }
                invokeConfiguration.ProgressMonitor = monitor;
            }

            return invokeConfiguration;
        }

        public override void PrepareSubcontextForScriptReplay(IProtectedContext newSubContext)
        {
            // Install the right AddProgressMonitorForFlaggedCommands into context to be used for replay.
            newSubContext.AddExecutionAdapter(new AddProgressMonitorForFlaggedCommands(blockUserCancellation: true));
        }
        #endregion  // public methods


    }  // AddProgressMonitorForFlaggedCommands class
}
