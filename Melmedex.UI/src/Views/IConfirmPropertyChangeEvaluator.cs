namespace Melmedex.UI.Toolkit.Controls.Data
{
    /// <summary>
    /// Implemented by a data object whose property spec sets ConfirmPropertyChange: the property
    /// editor asks it whether a change needs the user's confirmation, and with what text.
    /// </summary>
    public interface IConfirmPropertyChangeEvaluator
    {
        ConfirmPropertyChangeInfo GetConfirmPropertyChangeInfo(string fullPropertyName, object oldValue, object newValue);
    }
}
