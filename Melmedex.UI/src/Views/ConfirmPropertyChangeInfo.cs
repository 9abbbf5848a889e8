namespace Melmedex.UI.Toolkit.Controls.Data
{
    /// <summary>
    /// An evaluator's answer: whether to ask the user, and the dialog's header and message.
    /// </summary>
    public class ConfirmPropertyChangeInfo
    {
        public bool IsConfirmationRequired { get; set; }
        public string DialogHeader { get; set; }
        public string DialogMessage { get; set; }
    }
}
