namespace Melmedex.Core.Events
{
    /// <summary>An event: a name, the topic it belongs to, its source and named data.</summary>
    public interface IEvent
    {
        string Name { get; }
        string Topic { get; }
        string Source { get; }
        object GetData(string name);
    }
}
