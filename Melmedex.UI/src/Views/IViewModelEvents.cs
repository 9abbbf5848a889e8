using System;
namespace Melmedex.UI.Views
{
    /// <summary>
    /// Interface that defines the events that ViewModels should expose
    /// </summary>
    public interface IViewModelEvents
    {
        /// <summary>
        /// Raised when the data in the model has changed.
        /// </summary>
        event EventHandler ModelChanged;

        /// <summary>
        /// Raised when the underlying ViewModel state has changed.
        /// </summary>
        event EventHandler ModelStateChanged;
    }
}
