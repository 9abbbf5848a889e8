/*
 * Publishes a toolbar combo box backed by an IToolBarComboBox from UIFactory; properties and item
 * edits forward to the backend by index. The backend Tag points back to this wrapper. A nested
 * Callback receives selection changes and finalized edit text and routes them to the protected On
 * methods, which raise the public events. Selection changes are also raised on a static internal
 * event shared by every instance.
 */
using System;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Toolkit
{
    [PublishedAttribute]
    public class ToolBarComboBox : ToolBarItem
    {
        private IToolBarComboBox _comboBox;

        [PublishedAttribute]
        public event ComboBoxSelectionChangedEventDelegate SelectionChanged;

        /// <summary>
        /// Static, so one subscriber sees selection changes from every ToolBarComboBox; the sender
        /// tells which instance raised it.
        /// </summary>
        internal static event EventDelegate SelectionChangedInternal;

        [PublishedAttribute]
        public event ComboBoxEditTextFinalizedEventDelegate EditTextFinalized;

        [PublishedAttribute]
        public ToolBarComboBox()
        {
            _comboBox = UIFactory.newToolBarComboBox();
            _comboBox.Tag = this;
            _comboBox.SetCallbackObject(new Callback(this));
        }

        [PublishedAttribute]
        public bool Enabled
        {
            set
            {
                _comboBox.Enabled = value;
            }

            get
            {
                return _comboBox.Enabled;
            }
        }

        [PublishedAttribute]
        public bool Visible
        {
            set
            {
                _comboBox.Visible = value;
            }

            get
            {
                return _comboBox.Visible;
            }
        }

        [PublishedAttribute]
        public int SelectedIndex
        {
            set
            {
                _comboBox.SelectedIndex = value;
            }
            get
            {
                return _comboBox.SelectedIndex;
            }
        }

        [PublishedAttribute]
        public int Count
        {
            get
            {
                return _comboBox.Count;
            }
        }

        [PublishedAttribute]
        public String ToolTipText
        {
            set
            {
                _comboBox.ToolTipText = value;
            }

            get
            {
                return _comboBox.ToolTipText;
            }
        }

        [PublishedAttribute]
        public bool IsTextEditable
        {
            set
            {
                _comboBox.TextEditable = value;
            }
            get
            {
                return _comboBox.TextEditable;
            }
        }
           
        /// <summary>
        /// Read-only; gives the text of the current selection as the backend reports it.
        /// </summary>
        [PublishedAttribute]
        public String SelectedText
        {
            get
            {
             return _comboBox.SelectedText;
            }
        }

        [PublishedAttribute]
        public void AddItem(String item)
        {
            _comboBox.AddItem(item);
        }

        /// <summary>
        /// Indexes are positions in the backend list; any range checking is left to the backend.
        /// </summary>
        [PublishedAttribute]
        public void InsertItem(int index, String item)
        {
            _comboBox.InsertItem(index, item);
        }

        [PublishedAttribute]
        public void DeleteItemAt(int index)
        {
            _comboBox.DeleteItemAt(index);
        }

        internal IToolBarComboBox InternalObject
        {
            get
            {
                return _comboBox;
            }
        }

        internal override IToolBarItem InternalToolBarItem
        {
            get
            {
                return this.InternalObject;
            }
        }

        /// <summary>
        /// Public subscribers run first, then the static internal event, both with this instance as
        /// sender and the same args. An override that skips the base call silences both.
        /// </summary>
        [PublishedAttribute]
        protected virtual void OnSelectionChanged(ComboBoxSelectionChangedEventArgs args)
        {
            if (this.SelectionChanged != null)
                this.SelectionChanged(this, args);
            if (ToolBarComboBox.SelectionChangedInternal != null)
                ToolBarComboBox.SelectionChangedInternal(this, args);
        }

        protected virtual void OnEditTextFinalized(ComboBoxEditTextFinalizedEventArgs args)
        {
            if (this.EditTextFinalized != null)
                this.EditTextFinalized(this, args);            
        }

        /// <summary>
        /// Holds the wrapper so that backend notifications can reach the protected handlers. It is
        /// registered once, in the constructor.
        /// </summary>
        private class Callback : IToolBarComboBoxCallback
        {
            ToolBarComboBox _callback;

            internal Callback(ToolBarComboBox callback)
            {
                _callback = callback;
            }

            public void OnCurrentSelectionChanged(ComboBoxSelectionChangedEventArgs args)
            {
                _callback.OnSelectionChanged(args);
            }

            public void OnEditTextFinalized(ComboBoxEditTextFinalizedEventArgs args)
            {
                _callback.OnEditTextFinalized(args);
            }
        }
    }
}
