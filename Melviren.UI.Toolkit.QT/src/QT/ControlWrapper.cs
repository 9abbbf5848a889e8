namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// A control wrapper allows you to wrap any native control in a Toolkit control.  Therefore, you can use additional
    /// controls or dialogs in application without providing an implementation for it.
    /// If you use a control wrapper, you will need to specify an Id for the control.  
    /// This id can be retrieved by the native code using the IControlWrapperFactory#GetControl method.
    /// 
    /// For example, if you specify the id as "NativeCheckBox" then the native code can retrieve it by calling
    /// the method IControlWrapperFactory#GetControl(id) (NativeCheckBox in this case).
    /// This is really useful when you want to use a complex dialog as your own.  
    /// Simply call the dialog's Show method from the native code.
    /// </summary>
    public class ControlWrapper : Control, Interfaces.IControlWrapper
    {
        /// <summary>
        /// Stays Zero when the constructor argument is not a PointerContainer. IsDisposed then
        /// reports true and CheckDisposed throws on first use.
        /// </summary>
        private System.IntPtr _internalQtControl = System.IntPtr.Zero;

        private Interfaces.IControlWrapperCallback _callbackObj = null;

        /// <summary>
        /// Construct the ControlWrapper from the native control.  
        /// </summary>
        /// <param name="ctrl"></param>
	    public ControlWrapper(object ctrl)
        {
            var pointer = ctrl as PointerContainer;
            // Any other argument type, including null, leaves the wrapper with no native control
            // instead of throwing.
            if (pointer == null) return;
            _internalQtControl = pointer.Pointer;
            // _pMelvirenCtrl is inherited. It is taken from the same container, so both pointers
            // come from one wrapped control.
            _pMelvirenCtrl = pointer.MelvirenCtrlPointer;
        }

        /// <summary>
        /// Sets a callback object with the control.
        /// </summary>
        /// <param name="obj"></param>
        public void SetCallbackObject(Interfaces.IControlWrapperCallback obj)
        {
            // The callback object is returned through ControlCallbackObj, so it is what the base
            // control reports to.
            CheckDisposed();
            _callbackObj = obj;
        }

        internal override System.IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _internalQtControl;
            }
        }

        protected override Interfaces.IControlCallback ControlCallbackObj => _callbackObj;

        protected override System.IntPtr InternalQtDisposableObject => _internalQtControl;

        /// <summary>
        /// Clearing the pointer is what makes IsDisposed true and makes later member access throw
        /// ObjectDisposedException.
        /// </summary>
        protected override void MarkDisposed() => _internalQtControl = System.IntPtr.Zero;
    }
}
