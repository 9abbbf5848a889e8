/*
 * Lets an outside object act as a Control. The constructor gets an IControlWrapper for the object
 * from UIFactory, gives it a Callback bound to this instance, and then runs InitializeControl.
 * InternalControl exposes that same wrapper as the underlying control.
 */
namespace Melmedex.UI.Toolkit
{
    using Melmedex.UI.Toolkit.Interfaces;

    public class ControlWrapper : Control
    {
        private IControlWrapper _ctrlWrapper;

        public ControlWrapper(object ctrl)
        {
            this._ctrlWrapper = UIFactory.newControlWrapper(ctrl);
            this._ctrlWrapper.SetCallbackObject(new Callback(this));
            this.InitializeControl();
        }

        internal override IControl InternalControl
        {
            get
            {
                return this._ctrlWrapper;
            }
        }

        private class Callback : Control.ControlCallback, IControlWrapperCallback, IControlCallback
        {
            private ControlWrapper _callback;

            internal Callback(ControlWrapper callback) : base(callback)
            {
                this._callback = callback;
            }
        }
    }
}
