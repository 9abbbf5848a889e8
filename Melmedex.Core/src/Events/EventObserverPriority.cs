namespace Melmedex.Core.Events
{
    /// <summary>Observers of a higher priority receive an event before those of a lower one.</summary>
    public enum EventObserverPriority
    {
        Low = 0,
        Normal = 1,
        High = 2
    }
}
