using System;

namespace Melmedex.Core.Messaging
{
    /// <summary>The kind of a message; flags, so that a filter or a visibility can name several.</summary>
    [Flags]
    public enum MessageType
    {
        Info = 0x1,
        Information = Info,
        Warning = 0x2,
        warning = Warning,
        Error = 0x4,
        Fatal = 0x8,
        Debug = 0x10,
        Attention = 0x20,
        Problem = 0x40,
        Progress = 0x80,
        Standard = 0x100,
        Internal = 0x200,
        AlertMessage = 0x400,
        AlertMessageWithAddress = 0x800,
        FatalMessage = 0x1000,
        Question = 0x2000,
        CriticalQuestion = 0x4000,
        Bug = 0x8000
    }
}
