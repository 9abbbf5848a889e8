using Melmedex.Core.ProgressMonitoring;

namespace Melmedex.Core.Commands
{
    /// <summary>How one command run is made: the progress monitor it reports to.</summary>
    public class InvokeConfiguration
    {
        public ProgressMonitor ProgressMonitor { get; set; }
    }
}
