/*
 * Event data that exposes the view tied to a transient selection.
 */
#region Using Directives

using Toolkit = Melmedex.UI.Toolkit;
using Melmedex.UI.Views;

#endregion

namespace Melmedex.UI
{
    public interface IUITransientSelectionEvent
    {
        Melmedex.UI.Views.View View { get; }    
    }
}
