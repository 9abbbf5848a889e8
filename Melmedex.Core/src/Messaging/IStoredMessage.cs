using System;

namespace Melmedex.Core.Messaging
{
    /// <summary>What a stored message tells the tests that pick messages to delete.</summary>
    public interface IStoredMessage
    {
        MessageType MessageType { get; }
        MessageCategory MessageCategory { get; }
        string Summary { get; }
        string Details { get; }
        string Association { get; }
        object DesignPoint { get; }
        DateTime DateTimeStamp { get; }
        ObjectReference Source { get; }
    }
}
