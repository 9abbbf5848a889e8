using System;

using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.Drawing;


namespace Melmedex.UI.Toolkit.SWF
{
  using SD = System.Drawing;
  using SWF = System.Windows.Forms;

  /// <summary>
  /// Tool bar combo box. Implements IToolBarComboBox
  /// </summary>
  public class ToolBarComboBox : ToolBarItem, IToolBarComboBox
  {
    #region Private Fields

    /// <summary>
    /// SWF tool bar combo box
    /// </summary>
    private SWF.ToolStripComboBox _comboBox;
    /// <summary>
    /// Callback object
    /// </summary>
    private IToolBarComboBoxCallback _callbackObj;

    #endregion

    #region C'tors

    /// <summary>
    /// C'tor
    /// </summary>
    public ToolBarComboBox()
    {
      // The box starts as DropDownList, so the user can only pick from the list until TextEditable
      // is set to true.
      _comboBox = new SWF.ToolStripComboBox();
      _comboBox.DropDownStyle = SWF.ComboBoxStyle.DropDownList;
      // ToolBarItemCollection maps native items back to wrappers through Tag. Without this
      // back-reference the item would be left out of Count, the indexer and enumeration.
      _comboBox.Tag = this;
      // This also fires when SelectedIndex is set in code and the value changes, so the callback
      // sees programmatic changes as well as user ones.
      _comboBox.SelectedIndexChanged += OnCurrentSelectionChanged;
      // Enter and losing focus both report the edit as finished. A single edit can therefore
      // report twice: once on Enter and again on leaving the box.
      _comboBox.KeyPress += OnEditTextFinalized;
      _comboBox.LostFocus += OnLostFocus;
    }

    #endregion

    #region Public Properties

    #region IToolBarComboBox Implementation

    /// <summary>
    /// Enabled
    /// </summary>
    public bool Enabled
    {
      get
      {
        return _comboBox.Enabled;
      }
      set
      {
        _comboBox.Enabled = value;
      }
    }

    /// <summary>
    /// Visible
    /// </summary>
    public bool Visible
    {
      get
      {
        return _comboBox.Visible;
      }
      set
      {
        _comboBox.Visible = value;
      }
    }

    /// <summary>
    /// Selected index
    /// </summary>
    public int SelectedIndex
    {
      get
      {
        return _comboBox.SelectedIndex;
      }
      set
      {
        // Use -1 to clear the selection. Values outside -1..Count-1 throw
        // ArgumentOutOfRangeException.
        _comboBox.SelectedIndex = value;
      }
    }

    /// <summary>
    /// Selected text
    /// </summary>
    public string SelectedText
    {
      get
      {
        // The text of the chosen list item wins. The typed Text is returned only when nothing is
        // selected, as in editable mode.
        if (_comboBox.SelectedItem != null)
        {
          return _comboBox.SelectedItem.ToString();
        }

        return _comboBox.Text;
      }
      set
      {
        _comboBox.Text = value;
      }
    }

    /// <summary>
    /// Count
    /// </summary>
    public int Count
    {
      get
      {
        return _comboBox.Items.Count;
      }
    }

    /// <summary>
    /// Tool tip text
    /// </summary>
    public string ToolTipText
    {
      get
      {
        return _comboBox.ToolTipText;
      }
      set
      {
        _comboBox.ToolTipText = value;
      }
    }

    /// <summary>
    /// Text editable
    /// </summary>
    public bool TextEditable
    {
      get
      {
        // Only DropDown counts as editable. A Simple style would read as not editable.
        return _comboBox.DropDownStyle == SWF.ComboBoxStyle.DropDown;
      }
      set
      {
        if (value)
        {
          _comboBox.DropDownStyle = SWF.ComboBoxStyle.DropDown;
        }
        else
        {
          _comboBox.DropDownStyle = SWF.ComboBoxStyle.DropDownList;
        }
      }
    }

    #endregion

    #endregion
    
    #region Public Methods

    #region IToolBarComboBox Implementation

    /// <summary>
    /// Register a callback object that implements IToolBarComboBoxCallback.
    /// </summary>
    public void SetCallbackObject(IToolBarComboBoxCallback obj)
    {
      // Passing null unregisters the callback. Every handler checks for null before calling it.
      _callbackObj = obj;
    }

    /// <summary>
    /// Get the size of a particular component item.
    /// </summary>
    public void getSize(out int width, out int height)
    {
      SD.Size size = _comboBox.Size;
      width = size.Width;
      height = size.Height;
    }

    /// <summary>
    /// Set the size of a particular component item (width/height)
    /// </summary>
    /// <remarks>
    /// Set the size of a particular component item (width/height)
    /// </remarks>
    public void setSize(int width, int height)
    {
      _comboBox.Size = new SD.Size(width, height);
    }

    /// <summary>
    /// Add an item to the combo box.
    /// </summary>
    public void AddItem(string item)
    {
      _comboBox.Items.Add(item);
    }

    /// <summary>
    /// Insert an item at the specified index into the combo box
    /// </summary>
    public void InsertItem(int index, string item)
    {
      // Index must lie in 0..Count, where Count appends.
      _comboBox.Items.Insert(index, item);
    }

    /// <summary>
    /// Delete an item at the given index from the combo box
    /// </summary>
    public void DeleteItemAt(int index)
    {
      // Index must lie in 0..Count-1.
      _comboBox.Items.RemoveAt(index);
    }

    #endregion

    #endregion

    #region Internal Properties

    /// <summary>
    /// Internal object
    /// </summary>
    internal SWF.ToolStripComboBox  InternalObject
    {
      get
      {
        return _comboBox;
      }
    }

    /// <summary>
    /// Internal tool strip item 
    /// </summary>
    internal override SWF.ToolStripItem InternalToolStripItem
    {
      get 
      {
        return InternalObject;
      }
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Handler for CurrentSelectionChanged event.
    /// </summary>
    protected virtual void OnCurrentSelectionChanged(object sender, System.EventArgs e)
    {
      if (_callbackObj != null)
      {
        _callbackObj.OnCurrentSelectionChanged(new ComboBoxSelectionChangedEventArgs(_comboBox.SelectedIndex));
      }
    }

    /// <summary>
    /// Handler for EditTextFinalized event
    /// </summary>
    protected virtual void OnEditTextFinalized(object sender, SWF.KeyPressEventArgs e)
    {
      // Reports only on Enter, only when no text is highlighted in the edit part, and only if a
      // callback is registered. Focused is normally true here.
      if ((e.KeyChar == '\r') && (_comboBox.SelectedText == "") && (_callbackObj != null))
      {
        _callbackObj.OnEditTextFinalized(new ComboBoxEditTextFinalizedEventArgs(_comboBox.Focused));
      }
    }

    /// <summary>
    /// Handler for the LostFocus event of the combo box. Notifies the callback object
    /// through OnEditTextFinalized.
    /// </summary>
    private void OnLostFocus(object sender, System.EventArgs e)
    {
      if (_callbackObj != null)
      {
        // Reports the same event as Enter. Focused is passed as it is when focus leaves, normally
        // false.
        _callbackObj.OnEditTextFinalized(new ComboBoxEditTextFinalizedEventArgs(_comboBox.Focused));
      }
    }
    
    #endregion
  }
}
