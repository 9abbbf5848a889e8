/*
 * Event handler signature taking the sending ViewModel and its ViewModelEvent.
 */
namespace Melmedex.UI.Views
{
    public delegate void ViewModelEventDelegate(ViewModel sender, ViewModelEvent eventInfo);
}
