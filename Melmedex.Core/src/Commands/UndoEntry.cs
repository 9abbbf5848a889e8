using System;

namespace Melmedex.Core.Commands
{
    /// <summary>One step of the undo / redo history: its name and how to undo and redo it.</summary>
    public class UndoEntry
    {
        public UndoEntry(string name, Action undo, Action redo)
        {
            Name = name;
            Undo = undo;
            Redo = redo;
        }

        public string Name { get; private set; }
        public Action Undo { get; private set; }
        public Action Redo { get; private set; }
    }
}
