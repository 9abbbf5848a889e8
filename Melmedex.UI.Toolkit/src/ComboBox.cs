using System;

using Melmedex.Utilities.Sdk;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;


namespace Melmedex.UI.Toolkit
{
    /// <summary>
	/// A control that accepts an editable string value.
	/// </summary>
    [Melmedex.Utilities.Sdk.Published]
    public class ComboBox : Control
    {
        /// <summary>
        /// Every property and method forwards to this object from UIFactory; the wrapper keeps no
        /// item list or text of its own.
        /// </summary>
        private IComboBox       _comboBox;
        
         
        ///<summary>Control has been selected</summary>
        ///<event_arg>ComboBoxSelectionChangedEventArgs</event_arg>
        [Melmedex.Utilities.Sdk.Published] public event ComboBoxSelectionChangedEventDelegate SelectionChanged;

        
        ///<summary>Text changed before being finalized. This event is usually fired once for each keystroke until the user hits enter. (eg. for each key press) </summary>
        ///<event_arg>EventArgs</event_arg>

        [Melmedex.Utilities.Sdk.Published] public event EventDelegate EditTextChanged;
    
        ///<summary>
        ///Text has been finalized. This means that the user has hit enter key or some other action.
        ///</summary>
        ///<event_arg>TextBoxTextFinalizedEventArgs</event_arg>
        
        [Melmedex.Utilities.Sdk.Published] public event TextBoxTextFinalizedEventDelegate  EditTextFinalized;
         
        /// <summary>
		/// Constructor
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public ComboBox()
        {
            // The callback is attached before InitializeControl, so events from the created
            // control already have a path back to this wrapper.
            _comboBox   =  UIFactory.newComboBox();
            _comboBox.SetCallbackObject(new Callback(this));
            
            // Runs last because the base class reaches the created control through
            // InternalControl, which returns _comboBox.
            this.InitializeControl();
        }
    

        
        /// <summary> Get the selected Item index</summary>
        [Melmedex.Utilities.Sdk.Published] public Int32 SelectedIndex 
        {
            get { return _comboBox.SelectedIndex; }
            set { _comboBox.SelectedIndex = value;}
        }

        //string:get only [readonly]
         /// <summary>
		/// get the selected Text
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public String SelectedText
        {
            get {return  _comboBox.SelectedText;}
        }
            
        
         //bool:get,set
         /// <summary>
		/// set/get whether the user can edit the text. Defaults to 'false'.
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public bool IsTextEditable
        {
            get {return _comboBox.TextEditable;}
            set {_comboBox.TextEditable = value;}
        }
        
         
                
         //string:get,set 
         /// <summary>
		/// set/get the text of the combobox
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public String Text
        {
            get {return _comboBox.Text;}
            set {_comboBox.Text = value;}
        }
         
         
         
         //int32:get
         /// <summary>
		/// Gets the number of items in the combobox (Readonly)
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public Int32 Count
        {
            get { return _comboBox.Count; }
        }
        
        
        /// <summary>
		/// Add a new item to the comboBox
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public void AddItem(String item)
        {
            _comboBox.AddItem(item);
        }
         
         
        //insert a new item to the comboBox at a particular index
        /// <summary>
		/// Insert a new item at the specified index of the comboBox
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public void InsertItem(Int32 index, String item)
        {
            _comboBox.InsertItem(index, item);
        }
         
         
        //deletes the item at a particular index of the comboBox
        /// <summary>
		/// Delete the item with the specified index of the comboBox
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public void DeleteItemAt(Int32 index)
        {
            _comboBox.DeleteItemAt(index);
        }


        /// <summary>
		/// Destroys the combobox
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public override void Dispose()
        {
            // Only the created combo box is disposed; base.Dispose is not called from here.
            _comboBox.Dispose();
        }
        
        //clears all items of the combobox
        /// <summary>
		/// Clear items of the comboBox
		/// </summary>
        [Melmedex.Utilities.Sdk.Published] public void Clear()
        {
            _comboBox.Clear();    
        }
         
         
         /// <summary>
         /// Property that returns the internal IControl interface used by Control.cs throughout. This needs to be implemented inside all 1st gen controls
         /// </summary>
        internal override IControl InternalControl
        {
            get { return _comboBox; }
        }
        
        #region Event invoker
        /// <summary>
        /// Handlers are read and raised only when at least one is subscribed, so the event fires
        /// without an allocation or a null check at the call site.
        /// </summary>
        [Melmedex.Utilities.Sdk.Published] protected void OnSelectionChanged(ComboBoxSelectionChangedEventArgs args)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, args);
        }


        [Melmedex.Utilities.Sdk.Published] protected void OnEditTextChanged(EventArgs args)
        {
            if(EditTextChanged != null)
                 EditTextChanged(this,args);

        }


        [Melmedex.Utilities.Sdk.Published] protected void OnEditTextFinalized(TextBoxTextFinalizedEventArgs args)
        {
            if(EditTextFinalized != null)
                 EditTextFinalized(this,args);

        }

        #endregion
        /// <summary>
        /// Passes notifications from the created control back to the owning ComboBox, which raises
        /// its public events; the base ControlCallback handles the events shared by all controls.
        /// </summary>
        private class Callback : Control.ControlCallback, IComboBoxCallback, IControlCallback
        {
            private ComboBox _callback;
        
            /// <summary>
            /// The owner is also given to the base callback so the shared control events reach the
            /// same ComboBox.
            /// </summary>
            internal Callback(ComboBox callback) : base(callback)
            {
                _callback = callback;
            }

            public void OnCurrentSelectionChanged(ComboBoxSelectionChangedEventArgs args)
            {
                _callback.OnSelectionChanged(args);
            }

            public void OnEditTextChanged(EventArgs args)
            {
                _callback.OnEditTextChanged(args);
            }

            public void OnEditTextFinalized(TextBoxTextFinalizedEventArgs args)
            {
                _callback.OnEditTextFinalized(args);
            }

        }
     }
}
