/*
 * Adapts a managed ComboBox control as a toolbar item, forwarding every property and list
 * operation to it. The toolbar embeds the combo box's own native control, obtained through
 * InternalObject, so this item owns no native object of its own. Selection and edit-finished
 * events from the combo box are turned into calls on the optional callback object.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;

namespace Melmedex.UI.Toolkit.QT
{
    public class ToolBarComboBox : ToolBarItem, IToolBarComboBox
    {
        public ToolBarComboBox()
        {
            _combBox = new ComboBox();
            // Handlers are attached once here; they reach the callback only after
            // SetCallbackObject has been called.
            _combBox.CurrentSelectionChanged += OnCurrentSelectionChanged;
            _combBox.EditTextFinalized += OnEditTextFinalized;
        }

        #region IToolBarComboBox Members
        public string ToolTipText
        {
            get
            {
                return _combBox.ToolTipText;
            }
            set
            {
                _combBox.ToolTipText = value;
            }
        }

        public bool TextEditable
        {
            get
            {
                return _combBox.TextEditable;
            }
            set
            {
                _combBox.TextEditable = value;
            }
        }

        public override Toolkit.Drawing.Rectangle Bounds
        {
            get
            {
                return _combBox.Bounds;
            }
        }

        public bool Enabled
        {
            get
            {
                return _combBox.Enabled;
            }
            set
            {
                _combBox.Enabled = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _combBox.Visible;
            }
            set
            {
                // Same routing as the toolbar buttons: inside a toolbar the toolbar hides the item
                // by index, outside one the combo box is set directly.
                if (Parent != null)
                {
                    CallbackToParentAndSetVisible(value);
                }
                else
                    _combBox.Visible = value;
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _combBox.SelectedIndex;
            }
            set
            {
                _combBox.SelectedIndex = value;
            }
        }

        public string SelectedText
        {
            get
            {
                return _combBox.SelectedText;
            }
        }

        public int Count
        {
            get
            {
                return _combBox.Count;
            }
        }
        public void AddItem(string item)
        {
            _combBox.AddItem(item);
        }

        public void InsertItem(int index, string item)
        {
            _combBox.InsertItem(index, item);
        }

        public void DeleteItemAt(int index)
        {
            _combBox.DeleteItemAt(index);
        }

        /// <summary>
        /// Disposes the wrapped combo box directly, without going through the Dispose(bool) path.
        /// </summary>
        public void Dispose()
        {
            _combBox.Dispose();
        }

        public void SetCallbackObject(IToolBarComboBoxCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion

        #region ToolBarButton Members

        internal override IntPtr InternalObject
        {
            get
            {
                // The toolbar's native addComboBox and insertComboBox calls receive this combo box
                // control pointer.
                return _combBox.InternalQtControl;
            }
        }

        #endregion

        #region Disposable Object Members
        
        /// <summary>
        /// Internally exposed Qt Object for the DisposableObject class.
        /// </summary>
        protected override IntPtr InternalQtDisposableObject
        {
            // Zero because the native control belongs to the wrapped ComboBox, which handles its
            // own disposal.
            get { return IntPtr.Zero; }
        }
        #endregion

        #region Underlying Qt Object Management

        protected override void MarkDisposed()
        {
        }

        protected override void Dispose(bool explicitCall)
        {
            // Only an explicit call disposes the combo box; the finalizer path leaves it to the
            // combo box's own cleanup.
            if (explicitCall)
                _combBox.Dispose();
        }

        #endregion

        #region Private helpers

        protected void OnCurrentSelectionChanged(object sender, System.EventArgs e)
        {
            // The index passed is read from the combo box when the event fires; with no callback
            // object the event is dropped.
            if (_callbackObj != null)
                _callbackObj.OnCurrentSelectionChanged(new ComboBoxSelectionChangedEventArgs(SelectedIndex));
        }

        protected void OnEditTextFinalized(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
                _callbackObj.OnEditTextFinalized(new ComboBoxEditTextFinalizedEventArgs(_combBox.Focused));
        }

        void CallbackToParentAndSetVisible(bool visible)
        {
            if (Parent == null)
                return;

            Parent.SetItemVisibility(this, visible);
        }
        #endregion

        ComboBox _combBox;
        IToolBarComboBoxCallback _callbackObj;
    }
}
