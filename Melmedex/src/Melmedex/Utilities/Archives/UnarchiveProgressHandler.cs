using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities.Archives
{
    /// <summary>
    /// A handler used to process the OnUnarchiveProgress event.
    /// </summary>
    [Published(SupportLevel.MelmedexInternal)]
    public delegate void UnarchiveProgressHandler(IUnarchiver sender, UnarchiveProgressEventArgs eventArgs);
}
