namespace Melmedex.Core.Events
{
    /// <summary>Decides whether an event reaches an observer.</summary>
    public interface IEventFilter
    {
        bool IsMatch(IEvent eventInfo);
    }
}
