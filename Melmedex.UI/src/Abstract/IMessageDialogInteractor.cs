namespace Melmedex.UI.Abstract
{
    /// <summary>
    /// For this interface, Production is saying that it is capable of instantiating
    /// a factory to carry out message activities.
    /// </summary>
    public interface IMessageDialogInteractor
    {
        /// <summary>
        /// Navigation property to obtain the message dialog factory capabilities.
        /// </summary>
        IMessageDialogFactory MessageDialogFactory { get; }
    }
}
