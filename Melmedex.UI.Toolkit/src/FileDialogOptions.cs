namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Options of a FileDialog; None leaves the dialog as it is.
    /// </summary>
    public enum FileDialogOptions
    {
        None
    }
}
