/*
 * Carries the drag-and-drop effect a completed drag ended with; only toolkit code can create it,
 * and the effect is read-only.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit
{
    public class DragDropCompletedEventArgs : EventArgs
    {
        private DragDropEffects _effect;

        internal DragDropCompletedEventArgs(DragDropEffects effect)
        {
            _effect = effect;
        }

        public DragDropEffects Effect { get { return _effect; } }
    }
}
