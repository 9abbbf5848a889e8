using System;
using Melmedex.UI.Toolkit.QTC;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    /// <summary>
    /// Represents a flow layout panel control. A Flow Layout arranges controls in the 
    /// direction set by the FlowDirection property. 
    /// </summary>
    public class FlowLayoutPanel : Control, IFlowLayoutPanel
    {
        private IntPtr _pFlowLayoutPanel = IntPtr.Zero;
        private IFlowLayoutPanelCallback _callbackObj;

        /// <summary>
        /// Constructor for QT flowed layout panel
        /// </summary>
        public FlowLayoutPanel()
        {
            // The native panel is created first. The out parameter fills _pMelvirenCtrl, and
            // InitializeControl runs only after both pointers are set.
            _pFlowLayoutPanel = QTC.FlowLayoutPanel.new_melviren_qt_FlowLayoutPanel(out _pMelvirenCtrl, _deletedDel);

            InitializeControl();
        }

        /// <summary>
        /// Controls how child controls will be added.
        /// </summary>
        public FlowDirection FlowDirection
        {
            get
            {
                CheckDisposed();
                return QTC.FlowLayoutPanel.melviren_qt_FlowLayoutPanel_getFlowDirection(_pFlowLayoutPanel);
            }
            set
            {
                CheckDisposed();
                QTC.FlowLayoutPanel.melviren_qt_FlowLayoutPanel_setFlowDirection(_pFlowLayoutPanel, value);
            }
        }

        /// <summary>
        /// Add a control to a Flow Layout Panel. 
        /// </summary>
        /// <param name="ctrl">Child control to be added to a flow layout panel</param>
        public void addControl(IControl ctrl)
        {
            CheckDisposed();
            // Only QT.Control instances are accepted. Any other IControl fails this cast.
            var control = (QT.Control)ctrl;
            // The child is added on the native side only and is not placed in the Controls
            // collection.
            QTC.FlowLayoutPanel.melviren_qt_FlowLayoutPanel_addControl(_pFlowLayoutPanel, control.InternalQtControl);
        }

        /// <summary>
        /// Sets the reference to the callback object in the managed layer
        /// </summary>
        /// <param name="obj">The reference to the callback object</param>
        public void SetCallbackObject(IFlowLayoutPanelCallback obj)
        {
            _callbackObj = obj;
        }

        /// <summary>
        /// Read-only pointer to the instance of the flow layout panel
        /// </summary>
        internal override IntPtr InternalQtControl
        {
            get
            {
                CheckDisposed();
                return _pFlowLayoutPanel;
            }
        }

        /// <summary>
        /// Read-only pointer to the disposable flow layout panel instance
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            get
            {
                return _pFlowLayoutPanel;
            }
        }

        /// <summary>
        /// Defines the callback object
        /// </summary>
        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }

        /// <summary>
        /// Mark the control for disposal
        /// </summary>
        protected override void MarkDisposed()
        {
            // After this, InternalQtDisposableObject returns IntPtr.Zero.
            _pFlowLayoutPanel = IntPtr.Zero;
        }

        /// <summary>
        /// Perform pre-disposal operations
        /// </summary>
        /// <param name="explicitCall">Indicator to suggest whether the disposal is due to an explicit call to Dispose by a user or not</param>
        protected override void Dispose(bool explicitCall)
        {
            // Makes repeated Dispose calls, explicit or from finalization, a no-op.
            if (IsDisposed)
            {
                return;
            }

            // Managed references are dropped only on an explicit Dispose, following the dispose
            // pattern that does not touch other managed objects during finalization.
            if (explicitCall)
            {
                _callbackObj = null;
            }

            // The native panel is deleted before the base class finishes disposal.
            QTC.FlowLayoutPanel.delete_melviren_qt_FlowLayoutPanel(_pFlowLayoutPanel);

            base.Dispose(explicitCall);
        }
    }
}
