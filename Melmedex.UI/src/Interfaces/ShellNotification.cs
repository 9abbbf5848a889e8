/*
 * Names six shell notification kinds, including three progress stages and a status-icon change.
 */
namespace Melmedex.UI.Interfaces
{
    public enum ShellNotification
    {
        StartWB2,
        ProjectOpen,
        StartProgress,
        UpdateProgress,
        EndProgress,
        StatusIconChanged,
    };
}
