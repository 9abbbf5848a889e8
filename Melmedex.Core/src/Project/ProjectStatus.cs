namespace Melmedex.Core.Project
{
    /// <summary>Whether the project is being changed by a running command.</summary>
    public class ProjectStatus
    {
        public bool IsUpdating { get; internal set; }
    }
}
