/*
 * Wraps the interface-level drag arguments for public handlers. The data is wrapped once in a
 * DataObject at construction. Location, allowed effect and modifier keys are read through, and
 * Effect writes straight back to the inner arguments.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    public class DragEventArgs : EventArgs
    {
        private Melmedex.UI.Toolkit.Interfaces.DragEventArgs _internalArgs;
        private DataObject _data;
        /// <summary>
        /// This becomes true on the first Effect assignment, even if the value equals the current
        /// one. UserSetEffect exposes it inside the assembly.
        /// </summary>
        private bool _userSetEffect;

        internal DragEventArgs(Melmedex.UI.Toolkit.Interfaces.DragEventArgs internalArgs)
        {
            _internalArgs = internalArgs;
            _data = new DataObject(internalArgs.Data);
        }

        public DataObject Data { get { return _data; } }
        public Point GlobalLocation { get { return _internalArgs.GlobalLocation; } }
        public DragDropEffects AllowedEffect { get { return _internalArgs.AllowedEffect; } }
        public DragDropEffects Effect
        {
            get { return _internalArgs.Effect; }
            set
            {
                _internalArgs.Effect = value;
                _userSetEffect = true;
            }
        }
        public Keys ModifierKeys { get { return _internalArgs.ModifierKeys; } }
        internal bool UserSetEffect { get { return _userSetEffect; } }
    }
}
