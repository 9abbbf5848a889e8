using System;
using System.Collections;
using Melviren = Melmedex.UI.Toolkit;
using Interfaces = Melmedex.UI.Toolkit.Interfaces;
using IComponentCollection = Melmedex.UI.Toolkit.Interfaces.IControlCollection;
using IComponentEnumerator = System.Collections.Generic.IEnumerator<Melmedex.UI.Toolkit.Interfaces.IControl>;
using Swf = System.Windows.Forms;

namespace Melmedex.UI.Toolkit.SWF
{
	/// <summary>
    /// Displays a text-editing combo box.
	/// </summary>
 	/// <remarks>
	/// <para>
    /// The combo box is a list of entries associated with an editable text field or a record displayer. The entry list displays a history of the user's choices or displays a range of possible choices. The user can select from the list or type a value into the editable text field if permitted. Otherwise, only the list can be selected. Once an entry or text is selected, the application is informed through the IComboBoxCallback interface.
	/// </para>
	/// <para>
    /// Use an editable text field if you want to allow the user to enter any value, otherwise a non-editable text combobox where choices need to be fixed. For example, an application for picking a color could have an entry list with red, blue, green...The user can scroll to and select the desired color name. If the application allows undefined color names (e.g. forest), then an editable text field would be appropriate. Typical uses of a non-editable text field are choosing from a list of default zones, attributes etc...
	/// </para>
	/// </remarks>    	
    public class ComboBox : Control, Interfaces.IComboBox
    {
        #region Constructors

		/// <summary>
		/// Instantiates a ComboBox object.
		/// </summary>
        public ComboBox()
        {
            _comboBox = new Swf.ComboBox();
            // Starts as non-editable, which matches TextEditable returning false until it is
            // changed.
            _comboBox.DropDownStyle = Swf.ComboBoxStyle.DropDownList;
            // The dirty flag records edits not yet reported through OnEditTextFinalized.
            _isEditableTextDirty = false;
            _comboBox.SelectedIndexChanged += OnSelectedIndexChanged;
            _comboBox.TextChanged += OnTextChanged;
            _comboBox.Leave += OnLeave;
            _comboBox.KeyDown += OnKeyDown;
            InitializeControl();
        }
        #endregion

        #region IComboBox Members
        /// <summary>
        /// Gets or sets the index of the current selection.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _comboBox.SelectedIndex;
            }
            set
            {
                _comboBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// Gets the text of the selected item, or the combo box text if no item is selected.
        /// </summary>
        public string SelectedText
        {
            get
            {
                if (_comboBox.SelectedItem != null)
                    return _comboBox.SelectedItem.ToString();
                else
                    return _comboBox.Text;
            }
        }

        /// <summary>
        /// Gets or sets whether the text of the combo box can be edited.
        /// </summary>
        public bool TextEditable
        {
            get
            {
                if (_comboBox.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDownList)
                    return false;
                return true;
            }
            set
            {
                if (!value)
                {
                    _comboBox.DropDownStyle = Swf.ComboBoxStyle.DropDownList;
                }
                else
                {
                    _comboBox.DropDownStyle = Swf.ComboBoxStyle.DropDown;
                }
                // Changing the style drops any pending edit, so no finalize event is sent for text
                // typed earlier.
                _isEditableTextDirty = false;
            }
        }

        /// <summary>
        /// If the combobox is editable this is the editable text. Otherwise, the selected text.
        /// </summary>
        public string Text
        {
            get
            {
                return _comboBox.Text;
            }
            // Clears the selection first so that the assigned text is not replaced by the selected
            // item's text.
            set
            {
                _comboBox.SelectedIndex = -1;
                _comboBox.Text = value;
            }
        }

        /// <summary>
        /// Sets a callback for combo box events
        /// </summary>
        /// <param name="obj">The call back object</param>
        public void SetCallbackObject(Interfaces.IComboBoxCallback obj)
        {
            _callbackObj = obj;
        }

        public void AddItem(String item)
        {
            _comboBox.Items.Add(item);
        }

        /// <summary>
        /// Insert an entry in the combo box.
        /// </summary>
        /// <param name="index">Index of the item</param>
        /// <param name="item">The item</param>
        public void InsertItem(int index, String item)
        {
            _comboBox.Items.Insert(index, item);
        }

        /// <summary>
        /// Deletes an entry from the combo box.
        /// </summary>
        public void DeleteItemAt(int index)
        {
            _comboBox.Items.RemoveAt(index);
        }

        /// <summary>
        /// Deletes a combobox.
        /// </summary>
        public override void Dispose()
        {
            _comboBox.Dispose();
        }

        /// <summary>
        /// Clear all items in a combobox.
        /// </summary>
        /// <remarks>
        /// This function deletes all selections in the combo box, effectively setting its count to 0.
        /// </remarks>
        public void Clear()
        {
            _comboBox.Items.Clear();
        }

		/// <summary>
		/// Gets count of entries in the combo box
		/// </summary>
        public int Count
        {
            get { return _comboBox.Items.Count; }
        }

        #endregion

        #region Control overrides
        internal override Swf.Control InternalSWFControl
        {
            get { return _comboBox; }
        }

        protected override Interfaces.IControlCallback ControlCallbackObj
        {
            get { return _callbackObj; }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Picking an item counts as a committed value, so the pending-edit flag is cleared after
        /// notifying.
        /// </summary>
        protected virtual void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
                _callbackObj.OnCurrentSelectionChanged(new ComboBoxSelectionChangedEventArgs(_comboBox.SelectedIndex));
            _isEditableTextDirty = false;
        }

        /// <summary>
        /// Programmatic Text changes also mark the text dirty and raise OnEditTextChanged.
        /// </summary>
        protected virtual void OnTextChanged(object sender, System.EventArgs e)
        {
            _isEditableTextDirty = true;
            if (_callbackObj != null)
                _callbackObj.OnEditTextChanged(new EventArgs());
        }

        /// <summary>
        /// Finalization is reported once when focus leaves, and only for editable combo boxes with
        /// unreported edits.
        /// </summary>
        protected virtual void OnLeave(object sender, System.EventArgs e)
        {
            if (TextEditable && _isEditableTextDirty)
            {
                _isEditableTextDirty = false;
                if (_callbackObj != null)
                    _callbackObj.OnEditTextFinalized(new TextBoxTextFinalizedEventArgs(_comboBox.Text));
            }
        }

        /// <summary>
        /// Enter also finalizes, and it does not check TextEditable. Clearing the flag prevents a
        /// second report on Leave.
        /// </summary>
        protected virtual void OnKeyDown(object sender, Swf.KeyEventArgs e)
        {
            if (_isEditableTextDirty && e.KeyCode == Swf.Keys.Enter)
            {
                _isEditableTextDirty = false;
                if (_callbackObj != null)
                    _callbackObj.OnEditTextFinalized(new TextBoxTextFinalizedEventArgs(_comboBox.Text));
            }
        }
        #endregion

        #region Fields
        private Swf.ComboBox _comboBox;
        private Interfaces.IComboBoxCallback _callbackObj;
        private bool _isEditableTextDirty;
        #endregion
    }
}
