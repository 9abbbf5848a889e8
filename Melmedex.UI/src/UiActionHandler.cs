/*
 * Subscribes itself as both observer and filter on the UIManager event manager when constructed.
 * For each "UiAction" event, it takes the action and command context from the event data and
 * executes the action with that context.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.Events;

namespace Melmedex.UI
{
    class UiActionHandler : IEventObserver, IEventFilter
    {
        public UiActionHandler()
        {
            UI.UIManager.Instance.EventManager.Subscribe(this, this);
        }

        public void Receive(IEvent eventInfo)
        {
            StandardEvent e = (StandardEvent)eventInfo;
            IProtectedContext context = (IProtectedContext)e.GetData("CommandContext");
            ((IUiAction)e.GetData("Action")).Execute(context);
        }

        public bool IsMatch(IEvent eventInfo)
        {
            return eventInfo.Name == "UiAction";
        }
    }
}
