/*
 * Event data for the drag callbacks in IControlCallback (enter, move and drop). It holds the
 * dragged IDataObject, a global location that IControl.PointToClient can turn into control
 * coordinates, the effects the source allows, the current effect and the modifier keys. The
 * constructor sets every value.
 */
using Melmedex.UI.Toolkit.Drawing;
namespace Melmedex.UI.Toolkit.Interfaces
{
    public class DragEventArgs : EventArgs
    {
        private IDataObject _data;
        private Point _globalLocation;
        private DragDropEffects _allowedEffect;
        private DragDropEffects _effect;
        private Keys _modifierKeys;


        public DragEventArgs(IDataObject data, Point globalLocation, DragDropEffects allowedEffect, DragDropEffects effect, Keys modifierKeys)
        {
            _data = data;
            _globalLocation = globalLocation;
            _allowedEffect = allowedEffect;
            _effect = effect;
            _modifierKeys = modifierKeys;
        }

        public IDataObject Data
        {
            get
            {
                return _data;
            }
        }

        public Point GlobalLocation
        {
            get
            {
                return _globalLocation;
            }
        }

        public DragDropEffects AllowedEffect
        {
            get
            {
                return _allowedEffect;
            }
        }

        /// <summary>
        /// Effect is the only writable member. A handler can store the effect it accepts in this
        /// instance, and the code that raised the event reads it back from the same object; the
        /// other values stay as the constructor set them.
        /// </summary>
        public DragDropEffects Effect
        {
            get
            {
                return _effect;
            }
            set
            {
                _effect = value;
            }
        }

        public Keys ModifierKeys
        {
            get
            {
                return _modifierKeys;
            }
        }
    }
}
