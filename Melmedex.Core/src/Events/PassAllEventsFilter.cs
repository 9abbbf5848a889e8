/*
 * Matches every event, null included; subscriptions without a filter use it.
 */
namespace Melmedex.Core.Events
{
    /// <summary>Lets every event through.</summary>
    public class PassAllEventsFilter : IEventFilter
    {
        public bool IsMatch(IEvent eventInfo)
        {
            return true;
        }
    }
}
