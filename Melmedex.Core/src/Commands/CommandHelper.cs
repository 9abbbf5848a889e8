using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.Commands
{
    /// <summary>What the command bodies share: the kernel behind a context, and their progress.</summary>
    internal static class CommandHelper
    {
        internal static Kernel KernelOf(IQueryContext context)
        {
            return ((RootCommandContext)context).CommandManager.Kernel;
        }

        internal static void Step(CommandManager.ArgDictionary args, string status)
        {
            var monitor = args.Get<ProgressMonitor>("ProgressMonitor");
            if (monitor != null)
                monitor.SetTaskStatus(status, null);
        }
    }
}
