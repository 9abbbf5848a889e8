namespace Melmedex.UI
{
    /// <summary>
    /// What happens after a gui operation has run.
    /// </summary>
    public enum GuiOperationPostProcess
    {
        /// <summary>
        /// Numeric values are explicit; keep them if they are stored or compared.
        /// </summary>
        Finish = 0,
        Callback = 1,
        InvokeGuiOperation = 2,
        None = 3
    }
}
