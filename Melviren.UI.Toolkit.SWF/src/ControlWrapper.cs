#region Using directives

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Melmedex.UI.Toolkit.Interfaces;
using Melmedex.UI.Toolkit.SD;
using Melmedex.UI.Toolkit.SWF.UtilityFunctions;
using DrawingPoint = Melmedex.UI.Toolkit.Drawing.Point;
using DrawingSize = Melmedex.UI.Toolkit.Drawing.Size;

#endregion

namespace Melmedex.UI.Toolkit.SWF
{
    /// <summary>
    /// This class is used to wrap any Windows.Forms.Control that is being used in a host.
    /// This class should be used inside COntrolWrapper activex control.
    /// </summary>
    public class ControlWrapper: Control, IControlWrapper
    {
        #region Private members

        private System.Windows.Forms.Control _ctrl;
        private IControlWrapperCallback _callbackObj;

        #endregion

        /// <summary>
        /// IControlWrapper Constructor
        /// Wraps an object externally, with support for Interop.
        /// </summary>
        /// <param name="ctrl">The object to be wrapped.</param>
        public ControlWrapper(object ctrl)
        {
            // Only Windows Forms controls can be wrapped; any other object is rejected before the
            // control is set up.
            _ctrl = ctrl as System.Windows.Forms.Control;
            if (_ctrl == null)
            {
                throw new ArgumentException("Unknown or invalid control type.");
            }

            InitializeControl();
        }

        #region IDisposable Members

        public override void Dispose()
        {
            // Disposing the wrapper disposes the control it wraps.
            _ctrl.Dispose();
        }

        #endregion

        #region IControlWrapper Members

        public void SetCallbackObject(IControlWrapperCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion

        #region Base class (Control) Overrides

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get
            {
                return _ctrl;
            }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }
        #endregion
    }

    /// <summary>
    /// This is the Cursor API implementation for the Windows.Forms control toolkit
    /// </summary>
    public class Cursor : ICursor
    {
        #region Private fields

        private System.Windows.Forms.Cursor _cursor;
        private object              _tag;
        private bool                _sharedCursor;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Constructor. Takes a cursor type enum, and creates a corresponding cursor object.
        /// </summary>
        /// <param name="cursorShape">A cursor shape enumeration member.</param>
        public Cursor(CursorShape cursorShape)
        {
            _cursor = ConvertMelvirenCursorShapeToSWFCursor(cursorShape);
            _sharedCursor = true;
            // The tag points back to this wrapper so that Current can return the same wrapper
            // object instead of building a new one.
            _cursor.Tag = this;
        }

        /// <summary>
        /// Constructor. Takes an image object, and creates a cursor object with that image.
        /// </summary>
        /// <param name="image">The image object.</param>
        public Cursor(Interfaces.Drawing.IImage image)
        {
            // First obtain the SDK (or SWF or WPF or any toolkit API ) image object/sub-classed object
            // Then use the correct class from that toolkit namespace to create that cursor
            Image img = image as Image;
            if (img == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            // GetHicon makes a new native icon handle that this cursor then wraps.
            IntPtr cursHandle = img.InternalObject.GetHicon();
            _cursor = new System.Windows.Forms.Cursor(cursHandle);

            _cursor.Tag = this;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Cursor()
        {
        }

        /// <summary>
        /// Constructor for internal use only. Takes a SWF cursor object.
        /// </summary>
        /// <param name="cursor">A Windows.Forms.Cursor object.</param>
        internal Cursor(System.Windows.Forms.Cursor cursor)
        {
            _cursor = cursor;
            _cursor.Tag = this;
        }

        #endregion

        #region Public methods/properties

        /// <summary>
        /// Property that holds information about this Cursor object.
        /// Can be used for any which way.
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Retrieve the current active cursor object.
        /// </summary>
        public ICursor Current
        {
            get
            {
                System.Windows.Forms.Cursor curs = System.Windows.Forms.Cursor.Current;
                // No active system cursor reads as null.
                if (curs == null) return null;
                
                Cursor cursor = curs.Tag as Cursor;
                if (cursor != null) return cursor;

                // A system cursor made outside this toolkit gets a new wrapper, and its Tag is
                // then overwritten to point to that wrapper.
                return new Cursor(curs);
            }
            set
            {
                if (value == null)
                {
                    System.Windows.Forms.Cursor.Current = null;
                    return;
                }

                Cursor cursor = value as Cursor;
                if (cursor == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Cursor type.");
                }
                System.Windows.Forms.Cursor.Current = cursor.InternalObject;
            }
        }

        /// <summary>
        /// Retrieves or sets the absolute position for the mouse cursor.
        /// </summary>
        public DrawingPoint Position
        {
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDPoint(
                    System.Windows.Forms.Cursor.Position);
            }
            set
            {
                System.Windows.Forms.Cursor.Position =
                    SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenPoint(value);
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // A wrapper built with the parameterless constructor has no cursor, and a shape
            // cursor is shared by the whole application, so neither is disposed here.
            if (_cursor != null && !_sharedCursor)
            {
                _cursor.Dispose();
            }
            _tag = null;
        }

        #endregion

        #region Overridings

        public override bool Equals(object obj)
        {
            // Routes through the base equality, which compares references, not the typed overload
            // below.
            return base.Equals(obj as ICursor);
        }

        public bool Equals(ICursor curs)
        {
            if (curs == null)
            {
                return false;
            }

            // Throws InvalidCastException if another ICursor implementation is passed; equal means
            // both wrap the same system cursor object.
            return _cursor == ((Cursor)curs)._cursor;
        }

        #endregion

        #region IInternalDataObject Members

        internal System.Windows.Forms.Cursor InternalObject
        {
            get
            {
                return _cursor;
            }
        }

        #endregion

        #region Private helper methods

        /// <summary>
        /// Converts an interface cursor shape enum to a SWF cursor object.
        /// </summary>
        /// <param name="cursorShape">A cursor shape enumeration member.</param>
        /// <returns></returns>
        private static System.Windows.Forms.Cursor ConvertMelvirenCursorShapeToSWFCursor(CursorShape cursorShape)
        {
            switch (cursorShape)
            {
                case CursorShape.CursAppStarting:
                    return System.Windows.Forms.Cursors.AppStarting;

                case CursorShape.CursCross:
                    return System.Windows.Forms.Cursors.Cross;

                case CursorShape.CursForbidden:
                    return System.Windows.Forms.Cursors.No;

                case CursorShape.CursIBeam:
                    return System.Windows.Forms.Cursors.IBeam;

                case CursorShape.CursHand:
                    return System.Windows.Forms.Cursors.Hand;

                case CursorShape.CursMove:
                    return System.Windows.Forms.Cursors.SizeAll;

                case CursorShape.CursNESW:
                    return System.Windows.Forms.Cursors.SizeNESW;

                case CursorShape.CursNWSE:
                    return System.Windows.Forms.Cursors.SizeNWSE;

                case CursorShape.CursSizeWE:
                    return System.Windows.Forms.Cursors.SizeWE;

                case CursorShape.CursSizeNS:
                    return System.Windows.Forms.Cursors.SizeNS;

                case CursorShape.CursVSplit:
                    return System.Windows.Forms.Cursors.VSplit;

                case CursorShape.CursHSplit:
                    return System.Windows.Forms.Cursors.HSplit;

                case CursorShape.CursUpArrow:
                    return System.Windows.Forms.Cursors.UpArrow;

                case CursorShape.CursWaitCursor:
                    return System.Windows.Forms.Cursors.WaitCursor;

                case CursorShape.CursWhatsThis:
                    return System.Windows.Forms.Cursors.Help;

                case CursorShape.CursArrow:
                    return System.Windows.Forms.Cursors.Default;
            }
            // Shapes not listed above are rejected rather than given a default cursor.
            throw new ArgumentException("Unsupported cursor shape.");
        }
        #endregion
    }

    /// <summary>
    /// This is the DataObject API implementation for the Windows.Forms control toolkit.
    /// </summary>
    public class DataObject : Interfaces.IDataObject
    {
        #region Private members

        private System.Windows.Forms.DataObject _dataObject;
        private object              _tag;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataObject()
        {
            _dataObject = new System.Windows.Forms.DataObject();
        }

        /// <summary>
        /// Constructor for internal use only. Takes a SWF data object.
        /// </summary>
        /// <param name="dataObject">The Windows.Forms.DataObject object.</param>
        internal DataObject(System.Windows.Forms.DataObject dataObject)
        {
            _dataObject = dataObject;
        }

        #endregion

        #region Public methods/properties
        /// <summary>
        /// Property that holds information about this dataObject.
        /// Can be used for any which way.
        /// </summary>
        public object Tag
        {
            get
            {
                return _tag;
            }
            set
            {
                _tag = value;
            }
        }

        /// <summary>
        /// Checks if this data object contains an image.
        /// </summary>
        /// <returns> Returns true if it contains an image. </returns>
        public bool ContainsImage()
        {
            return _dataObject.ContainsImage();
        }

        /// <summary>
        /// Checks if this data object contains filedrop list.
        /// </summary>
        /// <returns> Returns true if it contains filedrop list. </returns>
        public bool ContainsFileDropList()
        {
            return _dataObject.ContainsFileDropList();
        }

        /// <summary>
        /// Checks if this data object contains text.
        /// </summary>
        /// <returns> Returns true if it contains text. </returns>
        public bool ContainsText()
        {
            return _dataObject.ContainsText();
        }

        /// <summary>
        /// Sets an image to this dataobject.
        /// </summary>
        /// <param name="image"> The image. </param>
        public void SetImage(Interfaces.Drawing.IImage image)
        {
            Image img = image as Image;
            if (img == null)
            {
                throw new ArgumentException("Type mismatch. Incorrect Image type.");
            }

            _dataObject.SetImage(img.InternalObject);
        }

        /// <summary>
        /// Sets list of files to this dataobject.
        /// </summary>
        /// <param name="filePaths"> The list of files. </param>
        public void SetFileDropList(System.Collections.Specialized.StringCollection filePaths)
        {
            _dataObject.SetFileDropList(filePaths);
        }

        /// <summary>
        /// Sets text to this dataobject.
        /// </summary>
        /// <param name="text"> The text. </param>
        public void SetText(string text)
        {
            _dataObject.SetText(text);
        }

        /// <summary>
        /// Sets data to this dataobject.
        /// </summary>
        /// <param name="data"> The data. </param>
        public void SetData(object data)
        {
            _dataObject.SetData(data);
        }

        /// <summary>
        /// gets list of formats of this dataobject.
        /// </summary>
        public string[] GetFormats()
        {
            return _dataObject.GetFormats();
        }

        /// <summary>
        /// Gets image from this dataobject.
        /// </summary>
        public Interfaces.Drawing.IImage GetImage()
        {
            // Always wraps the result, even when the data holds no image.
            return new Image(_dataObject.GetImage());
        }

        /// <summary>
        /// Gets list of files to this dataobject.
        /// </summary>
        public System.Collections.Specialized.StringCollection GetFileDropList()
        {
            return _dataObject.GetFileDropList();
        }

        /// <summary>
        /// Gets text from this dataobject
        /// </summary>
        public string GetText()
        {
            return _dataObject.GetText();
        }

        /// <summary>
        /// Gets data from this dataobject
        /// </summary>
        /// <returns> The data. </returns>
        public object GetData(Type format)
        {
            return _dataObject.GetData(format);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IInternalDataObject Members

        internal System.Windows.Forms.DataObject InternalObject
        {
            get
            {
                return _dataObject;
            }
        }

        #endregion
    }

    /// <summary>
    /// This is the Dialog API implementation for the Windows.Forms control toolkit.
    /// Please note that this is a simple dialog boz without specific sub-classing
    /// to make it work as a modal, non modal dialog, or others. This will thus be the 
    /// skeleton class for all other usages of the dialog box type.
    /// </summary>
    public class Dialog : Control, IDialog
    {
        #region Private members
        private Form _form;
        private IDialogCallback _callbackObj;
        private ToolStripContainer _toolStripContainer;
        private Melmedex.UI.Toolkit.SD.Icon _icon;
        private bool _needTextReset = false; //this is used for a specific purpose. More below.
        private string _text;
        private DialogStyle _dialogStyle;

        #endregion

        #region Constructors/ Destructors
        /// <summary>
        /// This is the constructor, to instantiate our user control dialog
        /// where we handle the events of Winforms to Events used by the Toolkit.
        /// </summary>
        public Dialog()
        {
            //our user control is a dialog and we need to create a Windows.Forms.Form 
            //object and assign its interals to a Melviren.UI.Toolkit.Dialog
            _form = new Form();

            // Lets the form see key presses before its child controls do, which the shortcut
            // handling in Form_OnKeyDown relies on.
            _form.KeyPreview = true;

            _form.Shown += new System.EventHandler(OnShown);

            //for preventing users to close the control
            _form.Closing += new System.ComponentModel.CancelEventHandler(OnBeforeClose);

            //when the dialog closed
            _form.Closed += new System.EventHandler(OnClosed);

            _form.Activated += new System.EventHandler(OnActivated);

            _form.Deactivate += new System.EventHandler(OnDeactivate);

            _form.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(OnHelpButtonClicked);

            _form.SizeChanged += new System.EventHandler(OnSizeChanged);

            _form.VisibleChanged += new System.EventHandler(OnVisibleChanged);
            _form.KeyDown += new System.Windows.Forms.KeyEventHandler(Form_OnKeyDown);

            _toolStripContainer = new ToolStripContainer();
            _toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;

            _toolStripContainer.TopToolStripPanel.BackColor = System.Drawing.SystemColors.Control;
            _toolStripContainer.TopToolStripPanel.RenderMode = ToolStripRenderMode.System;

            //we don't need the default BottomToolStrip provided by the tool container.
            _toolStripContainer.RightToolStripPanelVisible = false;
            _toolStripContainer.LeftToolStripPanelVisible = false;
            _toolStripContainer.BottomToolStripPanelVisible = false;

            // set starts at position.
            _form.StartPosition = FormStartPosition.Manual;
            _form.Controls.Add(_toolStripContainer);

            // Update the window collection object
            SetControlCollection(new ControlCollection(_toolStripContainer.Controls[0].Controls));
            InitializeControl();
        }

        #endregion

        #region Public methods/properties

        /// <summary>
        /// Retrieves or sets a reference to a parent control.
        /// </summary>
        public override IControl Parent
        {
            get
            {
                // An owner form whose Tag is not an IControl yields null here rather than falling
                // back to base.Parent.
                if(_form.Owner != null && _form.Owner.Tag != null)
                {
                    return _form.Owner.Tag as IControl ;
                }
                return base.Parent;
            }
            set
            {
                // The form is detached from any old owner before a new owner is set or cleared.
                if (_form.Owner != null)
                {
                    _form.Owner.RemoveOwnedForm(_form);
                }
                
                // If value is null, set the owner to null
                if (value == null)
                {
                    _form.Owner = null;
                    _form.ShowInTaskbar = true;
                    return;
                }
               
                // Else, set the owner and make the form "child"-like (i.e. 
                // not shown in the taskbar).
                Dialog parentDlg = value as Dialog;
                if ( parentDlg != null)
                {
                    _form.Owner = parentDlg.InternalDialog;
                    _form.ShowInTaskbar = false;
                    return;
                }

                Window parentWindow = value as Window;
                if (parentWindow != null)
                {
                    _form.Owner = parentWindow.InternalWindow;
                    _form.ShowInTaskbar = false;
                    return;
                }

                // A parent that is neither a Dialog nor a Window falls back to ordinary control
                // parenting.
                base.Parent = value;
            }
        }

        /// <summary>
        /// Event mapping from the default visible change event of winform.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnVisibleChanged(object sender, System.EventArgs e)
        {
            // With the NoSizeableWithCaption style the title stays blank while shown; the caption
            // saved on minimize is cleared again once the form is visible and not minimized.
            if (this.WindowState != WindowState.Minimized && // no size changes during mimization
                _dialogStyle == DialogStyle.NoSizeableWithCaption && //this style supports title resets
                _needTextReset == true &&                                           //we need reset
                _form.Visible ==true)                                               //form is visible now
            {
                _form.Text = string.Empty;
                _needTextReset = false;
            }

            // Unlike the other event handlers this does not check for a null callback, so
            // SetCallbackObject must run before the form first changes visibility.
            _callbackObj.OnVisibleChanged(new EventArgs());
        }

        /// <summary>
        /// Event mapping from the default SizeChanged event of winform.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void OnSizeChanged(object sender, System.EventArgs e)
        {
            // A minimized window shows the real caption on the taskbar, so the stored text is put
            // back and the flag marks it to be cleared on restore.
            if (this.WindowState == WindowState.Minimized && //during mimization
                _dialogStyle == DialogStyle.NoSizeableWithCaption)//this style supports title resets
            {
                _form.Text = _text;            //set it back the text.
                _needTextReset = true;         //this flag will be set to clear the text in next visible changed call after restoring back the window.
            }else if(_needTextReset && _form.Visible)//during regular size changed, we reset the title if needed.
            {
                _form.Text = "";
                _needTextReset = false;
            }
        }

        /// <summary>
        /// Retrieves or sets the string of text that is displayed as the dialogs caption.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                // This style keeps the form caption empty; the value is only stored so that
                // minimizing can show it.
                if (_dialogStyle == DialogStyle.NoSizeableWithCaption)//no need set anything, this style doesn't support visible titles.
                {
                    return;
                }
                _form.Text = value;
            }
        }

        /// <summary>
        /// Retrieves or sets an icon for this Dialog.
        /// </summary>
        public Interfaces.Drawing.IIcon Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                SD.Icon icon = value as SD.Icon;
                if (icon == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Icon type.");
                }

                _form.Icon = icon.InternalObject;
                _icon = icon;
            }
        }

        /// <summary>
        /// Sets or retrieves how the form border is displayed.
        /// </summary>
        public DialogStyle Style
        {
            get
            {
                return _dialogStyle; 
            }
            set
            {
                _dialogStyle = value;
                _form.FormBorderStyle = MiscFunctions.ConvertMelvirenDialogStyle(value);
                // Hiding every caption button makes this style look like a borderless dialog.
                if (_dialogStyle == DialogStyle.NoSizeableWithCaption) // this type of style looks just like the no caption style.
                {
                    _form.MaximizeBox = false;
                    _form.MinimizeBox = false;
                    _form.ControlBox = false;
                }
            }
        }
        
        /// <summary>
        /// Retrieves or sets a value indicating whether the form should be displayed as the top-most form of your application.
        /// </summary>
        public bool TopMost
        {
            get
            {
                return _form.TopMost;
            }
            set
            {
                _form.TopMost = value;
            }
        }

        /// <summary>
        /// Retrieves or sets the window state of the Dialog.
        /// </summary>
        public WindowState WindowState
        {
            get
            {
                return MiscFunctions.ConvertSWFWindowState(_form.WindowState);
            }
            set
            {
                _form.WindowState = MiscFunctions.ConvertMelvirenWindowState(value);
            }
        }

        /// <summary>
        /// Retrieves or sets a value indicating whether the Minimize button is visible in the title bar of the Dialog.
        /// </summary>
        public bool MinimizeBox
        {
            get
            {
                return _form.MinimizeBox;
            }
            set
            {
                _form.MinimizeBox = value;
            }
        }

        /// <summary>
        /// Retrieves or sets a value indicating whether the Maximize button is visible in the title bar of the Dialog.
        /// </summary>
        public bool MaximizeBox
        {
            get
            {
                return _form.MaximizeBox;
            }
            set
            {
                _form.MaximizeBox = value;
            }
        }

        /// <summary>
        /// Retrieves or sets a value indicating whether the Help button is visible in the title bar of the Dialog.
        /// </summary>
        public bool HelpButton
        {
            get
            {
                return _form.HelpButton;
            }
            set
            {
                _form.HelpButton = value;
            }
        }

        /// <summary>
        /// Retrieves or sets an instance of IButton that specifies the button from an acceptance button.
        /// </summary>
        public IButton AcceptButton
        {
            get
            {
                System.Windows.Forms.Button button = _form.AcceptButton as System.Windows.Forms.Button;
                if (button != null) //maybe not set, so no need of positive checking types.
                {
                    return button.Tag as IButton;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    _form.AcceptButton = null;
                    return;
                }

                Button button = value as Button;
                if (button == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Button type.");
                }
                _form.AcceptButton = button.InternalSWFControl as System.Windows.Forms.Button;
            }
        }

        /// <summary>
        /// Retrieves or sets an instance of IButton that specifies the button from a cancel button.
        /// </summary>
        public IButton CancelButton
        {
            get
            {
                System.Windows.Forms.Button button = _form.CancelButton as System.Windows.Forms.Button;
                if (button != null) //maybe not set, so no need of positive checking types.
                {
                    return button.Tag as IButton;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    _form.CancelButton = null;
                    return;
                }

                Button button = value as Button;
                if (button == null)
                {
                    throw new ArgumentException("Type mismatch. Incorrect Button type.");
                }
                _form.CancelButton = button.InternalSWFControl as System.Windows.Forms.Button;
            }
        }

        /// <summary>
        /// Retrieves or sets the dialog result for the Dalog.
        /// </summary>
        public DialogResult DialogResult
        {
            get
            {
                // Any result not listed, None included, maps to None.
                switch (_form.DialogResult)
                {
                    case System.Windows.Forms.DialogResult.Abort:
                        return DialogResult.Abort;
                    case System.Windows.Forms.DialogResult.Cancel:
                        return DialogResult.Cancel;
                    case System.Windows.Forms.DialogResult.Ignore:
                        return DialogResult.Ignore;
                    case System.Windows.Forms.DialogResult.No:
                        return DialogResult.No;
                    case System.Windows.Forms.DialogResult.OK:
                        return DialogResult.OK;
                    case System.Windows.Forms.DialogResult.Retry:
                        return DialogResult.Retry;
                    case System.Windows.Forms.DialogResult.Yes:
                        return DialogResult.Yes;
                }
                return DialogResult.None;
            }
            set
            {
                switch (value)
                {
                    case DialogResult.Abort:
                        _form.DialogResult = System.Windows.Forms.DialogResult.Abort;
                        break;
                    case DialogResult.Cancel:
                        _form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                        break;
                    case DialogResult.Ignore:
                        _form.DialogResult = System.Windows.Forms.DialogResult.Ignore;
                        break;
                    case DialogResult.No:
                        _form.DialogResult = System.Windows.Forms.DialogResult.No;
                        break;
                    case DialogResult.OK:
                        _form.DialogResult = System.Windows.Forms.DialogResult.OK;
                        break;
                    case DialogResult.Retry:
                        _form.DialogResult = System.Windows.Forms.DialogResult.Retry;
                        break;
                    case DialogResult.Yes:
                        _form.DialogResult = System.Windows.Forms.DialogResult.Yes;
                        break;
                    default:
                        _form.DialogResult = System.Windows.Forms.DialogResult.None;
                        break;
                }
            }
        }

        /// <summary>
        /// Retrieves or sets the client size of the Dialog.
        /// </summary>
        public DrawingSize ClientSize
        {
            get
            {
                return SD.UtilityFunctions.DrawingFunctions.ConvertSDSize(_form.ClientSize);
            }
            set
            {
                _form.ClientSize = SD.UtilityFunctions.DrawingFunctions.ConvertMelvirenSize(value);
            }
        }

        /// <summary>
        /// Retrieves or sets the opacity of the Dialog.
        /// </summary>
        public double Opacity
        {
            get
            {
                return _form.Opacity;
            }
            set
            {
                _form.Opacity = value;
            }
        }

        /// <summary>
        /// This will instantiate control as a dialog box in the client area.
        /// </summary>
        /// <param name="ctrl">It is a container that holds the user control we are going to instatiate
        /// and place it as a dialog. If the Dialog Container controls there is already set, 
        /// it will clear that and set has the new controlit and place the new control in it.</param>
        public void SetControl(IControl ctrl)
        {
            //clear previous controls
            _toolStripContainer.ContentPanel.Controls.Clear();

            //creates InternalSWFControl and binds back tag to IControl so that with InternalSWFControl
            //IControl object can be obtained.

            //we need the original object
            Control toolkitControl = (Control)ctrl;

            //assign internal control as dock fill
            toolkitControl.InternalSWFControl.Dock = System.Windows.Forms.DockStyle.Fill;

            //place the user control inside the dock fill
            _toolStripContainer.ContentPanel.Controls.Add(toolkitControl.InternalSWFControl);
        }

        /// <summary>
        /// Shows a modeless dialog box.
        /// </summary>
        public void Show(IWindow parent)
        {
            Window window = parent as Window;
            if (window == null) // no parent specified
            {
                _form.Show();
                return;
            }
            // Set before showing so a dialog with an owner stays off the taskbar.
            _form.ShowInTaskbar = false;                       //set this before so that it is not shown in taskbar
            _form.Show(window.InternalWindow);
        }

        /// <summary>
        /// Shows a modeless dialog box.
        /// </summary>
        public void Show(IDialog parent)
        {
            Dialog dlg = parent as Dialog;
            if (dlg == null) // no parent specified
            {
                _form.Show();
                return;
            }
            _form.ShowInTaskbar = false;                       //set this before so that it is not shown in taskbar
            _form.Show(dlg.InternalDialog);
        }

        /// <summary>
        /// Shows a modal dialog box.
        /// </summary>
        public DialogResult ShowDialog(IWindow parent)
        {
            Window window = parent as Window;
            System.Windows.Forms.DialogResult winformsDlgRes;
            if (window == null) // no parent specified
            {
                winformsDlgRes = _form.ShowDialog();
            }
            else
            {
                _form.ShowInTaskbar = false;                       //set this before so that it is not shown in taskbar
                winformsDlgRes = _form.ShowDialog(window.InternalWindow);
            }
            return MiscFunctions.ConvertSWFDialogResult(winformsDlgRes);
        }

        /// <summary>
        /// Shows a modal dialog box.
        /// </summary>
        public DialogResult ShowDialog(IDialog parent)
        {
            Dialog dlg = parent as Dialog;
            System.Windows.Forms.DialogResult winformsDlgRes;
            // Any parent that is not this toolkit's Dialog, null included, shows the dialog with
            // no owner.
            if (dlg == null) // no parent specified
            {
                winformsDlgRes =  _form.ShowDialog();
            }
            else
            {
                _form.ShowInTaskbar = false;                       //set this before so that it is not shown in taskbar
                winformsDlgRes = _form.ShowDialog(dlg.InternalDialog);
            }
            return MiscFunctions.ConvertSWFDialogResult(winformsDlgRes);
        }

        /// <summary>
        /// Adds a toolbar to the Dialog box.
        /// </summary>
        /// <returns>The specified IToolBar interface representing a Toolbar control.</returns>
        public IToolBar AddToolbar()
        {
            //create a new toolbar
            ToolBar toolBar = new ToolBar();
            toolBar.InternalToolStrip.GripStyle = ToolStripGripStyle.Hidden;//hide grip from developer's toolbar control
            _toolStripContainer.TopToolStripPanel.Controls.Add(toolBar.InternalToolStrip);
            return toolBar;
        }

        /// <summary>
        /// This will close the Dialog calling its Close method.
        /// </summary>
        public void Close()
        {
            _form.Close();
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            _form.Dispose();
        }

        #endregion

        #region IDialogCallback Members

        /// <summary>
        /// Sets the object to which all the window call backs should refer to.
        /// </summary>
        /// <param name="obj"> The object to which all the call backs should refer to. </param>
        public void SetCallbackObject(IDialogCallback obj)
        {
            _callbackObj = obj;
        }

        #endregion

        #region Base class (Control) Overrides

        internal override System.Windows.Forms.Control InternalSWFControl
        {
            get
            {
                return _form;
            }
        }

        internal Form InternalDialog
        {
            get
            {
                return _form;
            }
        }

        protected override IControlCallback ControlCallbackObj
        {
            get
            {
                return _callbackObj;
            }
        }
        #endregion

        #region Internal class Helper Event Handlers

        // These callback functions are necessary to fire all the events
        // that the React architecture requires.
        // Also, this allows us to map between possibly incompatible event
        // args for separate architectures.
        // Example: Close event needs to indicate whether or not to cancel it.
        //          This event is possibly different than in the react framework
        //          (i.e. FormClosed and FormClosing events are different, though they
        //          have similar capabilities, the latter has the ability to cancel
        //          the form close).
        protected virtual void OnShown(object sender, System.EventArgs e)
        {
            // Layouts run before the form was shown saw its controls as not created (not visible) and
            // gave them no room; lay them out again now that they are.
            PerformLayoutAll(_toolStripContainer.ContentPanel);
            if (_callbackObj != null)
            {
                _callbackObj.OnShown(new EventArgs());
            }
        }

        private static void PerformLayoutAll(System.Windows.Forms.Control control)
        {
            control.PerformLayout();
            foreach (System.Windows.Forms.Control child in control.Controls)
                PerformLayoutAll(child);
        }

        protected virtual void OnBeforeClose(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_callbackObj != null)
            {
                WindowCloseEventArgs args = new WindowCloseEventArgs();
                _callbackObj.OnBeforeClose(args);

                // The close is cancelled only when the callback asks for it; with no callback set
                // the form always closes.
                if (args.InterruptClose == true)
                {
                    e.Cancel = true;
                }
            }
        }

        protected virtual void OnClosed(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnClosed(new EventArgs());
            }
        }

        protected virtual void OnActivated(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnActivated(new EventArgs());
            }
        }

        protected virtual void OnDeactivate(object sender, System.EventArgs e)
        {
            if (_callbackObj != null)
            {
                _callbackObj.OnDeactivated(new EventArgs());
            }
        }

        protected virtual void OnHelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The standard help-button behaviour is cancelled and the application-wide What's This
            // mode starts instead.
            e.Cancel = true;
            WhatsThis.EnterWhatsThisMode_Static();
        }

        /// <summary>
        /// Event mapping to the win forms event for keypress on top window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form_OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Shortcuts are dispatched only for modeless dialogs; a modal dialog never triggers
            // the shared menu shortcut table.
            if (_form.Modal == false)//events are handled by main window.
            {
                // Only letter and function keys are looked up as shortcuts; digits, arrows and
                // other keys pass straight through.
                if (((e.KeyCode >= System.Windows.Forms.Keys.A) && (e.KeyCode <= System.Windows.Forms.Keys.Z)) ||//The alphabet and some other keys only are supported as shortcut keys in dotnet.
                    ((e.KeyCode >= System.Windows.Forms.Keys.F1) && (e.KeyCode <= System.Windows.Forms.Keys.F24)))
                {
                    System.Windows.Forms.Keys keyData;//the temp data to convert the keys
                    // Every pressed modifier is kept, so Ctrl+Shift+S is looked up as
                    // Ctrl+Shift+S.
                    keyData = e.KeyCode;
                    if (e.Alt)//if Alt key is pressed, let's include that.
                    {
                        keyData |= System.Windows.Forms.Keys.Alt;
                    }
                    if (e.Control)//once again, check ctrrl
                    {
                        keyData |= System.Windows.Forms.Keys.Control;
                    }
                    if (e.Shift)//got woken up?
                    {
                        keyData |= System.Windows.Forms.Keys.Shift;
                    }

                    ToolStripMenuItem menuItem = null;
                    // A key that is registered with a null menu item is skipped rather than
                    // clicked.
                    if ( Melmedex.UI.Toolkit.SWF.Application.ShortcutDictionary.TryGetValue(keyData, out menuItem) && menuItem != null)
                    {
                        menuItem.PerformClick();
                    }
                }
            }
            // Left unhandled so the key still reaches the focused control after any shortcut has
            // run.
            e.Handled = false;
        }
        #endregion
    }

    /// <summary>
    /// Dummy context menu class to help us get WM_CONTEXTMENU and handle it to fire context menu event.
    /// </summary>
    internal class DummyContextMenu : System.Windows.Forms.ContextMenuStrip
    {
        IContextMenuSupport _owner = null;
        internal DummyContextMenu(IContextMenuSupport owner)
        {
            _owner = owner;
        }
        
        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            // The strip never opens; it only turns the context-menu request into a
            // ContextMenuRequested call on the owner at the strip's Left and Top.
            e.Cancel = true;
            int x = this.Left;
            int y = this.Top;
            _owner.ContextMenuRequested(new GenericContextMenuEventArgs(x,y));
            base.OnOpening(e);
        }
    }

    public class FileDialog : IFileDialog
    {
        #region Private members
        private bool _forSave;
        private string _selectedFile;
        private string _initialDirectory;
        private string _filter;
        private int _filterIndex;
        private string _title;
        private string _initialFileName;
        private bool _overwritePrompt;
        private string [] _selectedFiles;
        private bool _multiSelect;

        #endregion

        #region Constructors/Destructors

        public FileDialog()
        {
        }

        #endregion

        #region Public methods/properties
        
        public bool ForSave
        {
            get
            {
                return _forSave;
            }
            set
            {
                _forSave = value;
            }
        }

        public string SelectedFile 
        {
            get
            {
                return _selectedFile;
            }
            set
            {
                _selectedFile = value;
            }
        }

        public string [] SelectedFiles
        {
            get
            {
                return _selectedFiles;
            }
        }

        public string InitialDirectory
        {
            get
            {
                return _initialDirectory;
            }
            set
            {
                _initialDirectory = value;
            }
        }

        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                // Every filter assigned here goes through the length check first, so Filter can
                // read back shorter than the value that was set.
                _filter = TruncateLongFilterDescriptions(value);// EDTHACK: See the comments in this function
            }
        }

        public int FilterIndex
        {
            get
            {
                return _filterIndex;
            }
            set
            {
                _filterIndex = value;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        public string InitialFileName
        {
            get
            {
                return _initialFileName; 
            }
            set
            {
                _initialFileName = value;
            }
        }

        public bool OverwritePrompt
        {
            get
            {
                return _overwritePrompt;
            }
            set
            {
                _overwritePrompt = value;
            }
        }

        public bool MultiSelect
        {
            get
            {
                return _multiSelect;
            }
            set
            {
                _multiSelect = value;
            }
        }

        public DialogResult Show(IWindow parent)
        {
            System.Windows.Forms.Form parentWinForm = null;
            if (parent != null)
            {
                // Throws InvalidCastException if the parent is not this toolkit's Window; a null
                // parent shows the picker without an owner.
                parentWinForm = ((Window)parent).InternalWindow;
            }
            return ShowFileDialog(parentWinForm);
        }

        public DialogResult ShowDlg(IDialog parent)
        {
            System.Windows.Forms.Form parentWinForm = null;
            if (parent != null)
            {
                // Throws InvalidCastException if the parent is not this toolkit's Dialog.
                parentWinForm = ((Dialog)parent).InternalDialog;
            }
            return ShowFileDialog(parentWinForm);
        }

        #endregion
   
        #region Private Functions
        private DialogResult ShowFileDialog(System.Windows.Forms.Form parent)
        {
            //EDTHACK : Windows Forms OpenFileDialog changes the current directory to the one which is selected.
            //So we save the current directory here and re-assign it after the call is done.
            string curDir = System.Environment.CurrentDirectory;
            DialogResult ret;
            System.Windows.Forms.OpenFileDialog openDlgWinForm = null;
            System.Windows.Forms.SaveFileDialog saveDlgWinForms = null;
            System.Windows.Forms.DialogResult retWinForms;
            
            if(_forSave)
            {
                saveDlgWinForms = new System.Windows.Forms.SaveFileDialog();
                saveDlgWinForms.InitialDirectory = _initialDirectory;
                saveDlgWinForms.Title = _title;
                saveDlgWinForms.Filter = _filter;
                // The stored index is 0-based while the Windows Forms picker is 1-based, so 0 here
                // opens on the first filter.
                saveDlgWinForms.FilterIndex = _filterIndex + 1;// Our index starts at 0 but winforms one starts at 1
                saveDlgWinForms.FileName = _initialFileName;
                saveDlgWinForms.OverwritePrompt = _overwritePrompt;
                retWinForms = saveDlgWinForms.ShowDialog(parent);
            }
            else
            {
                openDlgWinForm = new System.Windows.Forms.OpenFileDialog();
                openDlgWinForm.InitialDirectory = _initialDirectory;
                openDlgWinForm.Title = _title;
                openDlgWinForm.Filter = _filter;
                openDlgWinForm.FilterIndex = _filterIndex + 1;// Our index starts at 0 but winforms one starts at 1
                openDlgWinForm.FileName = _initialFileName;
                if (_multiSelect)
                {
                    openDlgWinForm.Multiselect = true;
                }
                retWinForms = openDlgWinForm.ShowDialog(parent);
            }

            // If we have an OK, set that up
            if (retWinForms == System.Windows.Forms.DialogResult.OK)
            {
                if (_forSave)
                {
                    _selectedFile = saveDlgWinForms.FileName;
                }
                else
                {
                    if(_multiSelect)
                    {
                        _selectedFiles = openDlgWinForm.FileNames;
                    }
                    else
                    {
                        _selectedFile = openDlgWinForm.FileName;
                    }
                }

                ret = DialogResult.OK;

                // This part is done to properly follow the file extension as selected in the filter
                // For example, consider the following file dialog options:
                // Fluent Readable(*.cas)|*.cas|All readable files(*.cmdb;*.gz;*.cas)|*.cmdb;*.gz;*.cas
                // If we select "Fluent Readable" and give file name test, the saved file name is test.cas.
                // If we select "All readable files" and give filename "test" now, the saved file name should 
                // be test.cmdb as that is the first on in the list and is used to decide the format when user
                // gives a filename without the extension. For more details see 1st point below.
                // 
                // 1. http://msdn.microsoft.com/en-us/library/system.windows.forms.filedialog.filterindex(VS.71).aspx
                int filterId;
                if(_forSave)
                {
                    // The selected filter is 1-based, and each filter takes a description and a
                    // pattern slot in the pipe-split string, so its pattern sits at index
                    // (FilterIndex - 1) * 2 + 1; FilterIndex 2 gives slot 3.
                    filterId = ((saveDlgWinForms.FilterIndex - 1) * 2) + 1;
                }
                else
                {
                    filterId = ((openDlgWinForm.FilterIndex - 1) * 2) + 1;
                }

                // Saving always enforces the filter extension; opening enforces it only for names
                // that do not already exist on disk.
                bool modifyPath = true;
                
                // Note: If re are opening the file that doesn't exist, the open file dialog throws a warning
                // and lets the user select another file. So, there is no need to modify the extension in that case.
                if(!_forSave)
                {
                    if(_multiSelect)
                    {
                        int counter = 0;
                        foreach(string file in _selectedFiles)
                        {
                            // Files that exist are kept as typed; only names not found on disk get
                            // the filter extension appended, written back in place by position.
                            if(!System.IO.File.Exists(file))
                            {
                                _selectedFiles[counter] = ProcessFileExtension(file, filterId);
                            }
                            ++counter;
                        }
                        // The multi-select list is already handled in the loop above, so the
                        // single-file path below must not run for it.
                        modifyPath = false;
                    }
                    else
                    {
                        if(System.IO.File.Exists(_selectedFile))
                        {
                            modifyPath = false;
                        }
                    }
                }

                if(modifyPath)
                {
                    _selectedFile = ProcessFileExtension(_selectedFile, filterId);
                }
            }
            else
            {
                // On cancel only the single-file selection is cleared; SelectedFiles keeps
                // whatever the last successful multi-select left in it.
                _selectedFile = string.Empty;
                ret = DialogResult.Cancel;
            }

            if (_forSave)
            {
                // The picker's final filter choice is written back even on cancel, so the next
                // Show opens on the filter the user last picked.
                _filterIndex = saveDlgWinForms.FilterIndex - 1 ; // here also windows is 1 based index
            }
            else
            {
                _filterIndex = openDlgWinForm.FilterIndex - 1 ; // here also windows is 1 based index
            }

            //Restore current directory
            System.Environment.CurrentDirectory = curDir;

            return ret;
        }

        /// <summary>
        /// Win forms file dialog helps us filter out by extensions, but if in some filters, there is no extension mentioned
        /// for a few patterns, then when the user doesn't give any file name or gives a filename and doesn't explicitly mention
        /// the extension, the file doesn't get saved with the correct extension. Example "All Files (*.*)|*.*" . 
        /// Until the user gives "a.cas" in the file name , no extension will be added to the file name. So we do this by forcing 
        /// extension from the selected filter, similar to what Abaqus does.
        /// 
        /// This function processes the difference between the assumed file extension desired
        /// and the one which we get from the FileDialog
        /// </summary>
        /// <param name="selectedFile">File selected from the FileDialog</param>
        /// <param name="filterIndex">index of the filter selected by the user</param>
        /// <returns></returns>
        private string ProcessFileExtension(string selectedFile, int filterIndex)
        {
            
            string currentExtension = null; //this is the extension defined in the original file
            // A dot in a folder name also counts here, so "C:\dir.v2\file" yields ".v2\file" as
            // the current extension.
            int extIndex = selectedFile.LastIndexOf('.');
            if(extIndex > -1)
            {
                // Only the text from the last dot on is compared, so "data.cas.gz" is read as
                // ".gz" and matches a filter that lists "*.gz".
                currentExtension = selectedFile.Substring(extIndex).Trim();
            }
            if (_filter == null)
            {
                return selectedFile;
            }
            string [] tempFilter = _filter.Split(new char[] {'|'});
            // Expects filterIndex to be a pattern slot within the current filter; filterIndex past
            // the end of the split array throws IndexOutOfRangeException.
            string [] extFilters = tempFilter[filterIndex].Split(new char[] {';'});
            int count = 0; // count to check the first itteration
            string extensionData = null;//store it to the first we got
            bool found = false;//if we found the extension already in the filter set.
            foreach(string ext in extFilters)
            {
                string filterExtension = ext.Trim();
                int index = filterExtension.LastIndexOf('.');
                if (index > -1)
                {
                    filterExtension = filterExtension.Substring(index);
                    // Wildcard patterns such as "*.*" name no extension, so they neither supply a
                    // default nor count as a match.
                    if ( string.Equals(filterExtension, ".*") == false)
                    {
                        // Only the first concrete extension of the selected filter becomes the
                        // default, so for "*.cmdb;*.gz;*.cas" a name with no extension gets
                        // ".cmdb" appended.
                        if(count++ == 0)//This one sets the extension if user doesn't.
                        {
                            extensionData = filterExtension;
                        }

                        // The match is exact and case-sensitive, so "a.CAS" against "*.cas" is not
                        // found and gets ".cas" appended, giving "a.CAS.cas".
                        if(string.Equals(filterExtension, currentExtension))
                        {
                            found = true;
                            break;
                        }
                    }
                }

            }

            // The name is left unchanged when it already carries an allowed extension or the
            // filter has no concrete extension, as with "All Files (*.*)".
            if(!found && !string.IsNullOrEmpty(extensionData))
            {
                 selectedFile = selectedFile + extensionData;
            }

            return selectedFile;
        }

        /// <summary>
        /// EDTHACK: In Win forms, open file dialog throws an exception if the filter is more than 260 characters.
        /// This is a problem especially with Fluent Readable (*.cas;*.cas.gz;.cmdb;.cmdb.gz) which is 51 characters.
        /// Currently we have added 8 extensions which is already 186 characters. So we should remove the 
        /// long descriptions where less than half extensions can fit withing MAX_PATH restrictions.
        /// i.e.
        /// Fluent Readable (*.cas;*.cas.gz;.cmdb;.cmdb.gz) --> Fluent Readable
        ///                                                      (*.cas;*.cas.gz;.cmdb;...)
        ///                                                      
        /// This function does that work of finding filters which exceed 128 characters and replacing them
        /// with expected strings.
        /// 
        /// </summary>
        /// <param name="originalFilter"></param>
        /// <returns></returns>
        private static string TruncateLongFilterDescriptions(string originalFilter)
        {
            const int MAX_DESCRIPTION_LENGTH = 128;
            // Strings shorter than 256 characters are returned as they are without being split.
            if(originalFilter.Length < 2*MAX_DESCRIPTION_LENGTH)
            {
                return originalFilter;
            }
            string [] filterArray = originalFilter.Split(new char[] {'|'});
            bool valueModified = false;
            // Descriptions sit at the even positions of the pipe-split array and patterns at the
            // odd ones, so only every second entry is checked.
            for(int i =0; i < filterArray.Length ; i=i+2)
            {
                if(filterArray[i].Length > MAX_DESCRIPTION_LENGTH)
                {
                    // find the longest substring which has <128 characters
                    // [i.e. search for ";" withing 128 characters of the filter
                    int lastindex = filterArray[i].LastIndexOf(';',MAX_DESCRIPTION_LENGTH);
                    if(lastindex > -1 )
                    {
                        // The kept text runs through the ';' and gets "...)" added, so a
                        // description cut at index 100 ends up 105 characters long.
                        filterArray[i] = filterArray[i].Substring(0,lastindex+1)+"...)";
                        valueModified = true;
                    }
                }
            }
            
            // EDTHACK: Even though this works fine for the case of cas_file, if we use the same usage in export_results
            // we get the same exception!!. When we convert a string[] consisting of 462 bytes and with 23 elements to
            // a string thru String.Join("|", string[]), this action doesn't throw an exception.
            // This propery is same for the cases of cmdb_file, Export Fluent, and Export Checker (all docgen examples).
            
            // So we will convert back to string if any of the filters doesn't match windows criterion. Else
            // return the original string back.
            if(!valueModified)
            {
                return originalFilter;
            }
            return string.Join("|",filterArray);
        }
        #endregion

    }
}
