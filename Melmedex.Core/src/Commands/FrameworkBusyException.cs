using System;

namespace Melmedex.Core.Commands
{
    /// <summary>A command was asked for while another one still runs.</summary>
    public class FrameworkBusyException : Exception
    {
        public FrameworkBusyException(string message)
            : base(message)
        {
        }
    }
}
