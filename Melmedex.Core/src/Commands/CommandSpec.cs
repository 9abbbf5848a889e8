using System;

namespace Melmedex.Core.Commands
{
    /// <summary>A registered command: its name, whether it shows progress, and its body.</summary>
    public class CommandSpec
    {
        public CommandSpec(string name, Func<IProtectedContext, CommandManager.ArgDictionary, object> body)
        {
            Name = name;
            Body = body;
        }

        public string Name { get; private set; }
        public bool ShowProgress { get; set; }
        public Func<IProtectedContext, CommandManager.ArgDictionary, object> Body { get; private set; }
    }
}
