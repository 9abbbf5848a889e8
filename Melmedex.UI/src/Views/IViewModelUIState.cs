/*
 * Exposes a view model's UI state and a per-context new-instance setting.
 */
namespace Melmedex.UI.Views
{
    internal interface IViewModelUIState
    {
        ViewModelUIState UIState { get; }
        bool NewInstancePerContext { get; set; }
    }
}
