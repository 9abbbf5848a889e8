namespace Melmedex.UI.Toolkit.InPlaceEditing
{
    /// <summary>
    /// I-E-H is a host for IEditor, in the Editor Pattern.  The
    /// IEH provides services to IEditors for:
    /// 
    /// ) Use of an edit ruler
    /// ) Defining a coordiante system for edit control in proper location
    /// ) Edit mode colors
    /// 
    /// I-E-H additionally provides access to the other end of the 
    /// hosted interaction protocol, e.g. begin edit, end edit.
    /// </summary>
    public interface IEditorHost
    {
        /// <summary>
        /// The background color to be used for the in place editing control
        /// </summary>
        Melmedex.Utilities.Color BackColor { get; }

        /// <summary>
        /// The forecolor color to be used for the in place editing control
        /// </summary>
        Melmedex.Utilities.Color ForeColor { get; }

        /// <summary>
        /// The Font that should be used for the in place editing control
        /// </summary>
        Melmedex.UI.Toolkit.Drawing.Font Font { get; }
        
        /// <summary>
        /// Should be true if the host is in focus. An editor quite often does not want
        /// to initiate editing if the host is not in focus.
        /// </summary>
        bool Focused { get; }

        /// <summary>
        /// Get/Set the current value that the editor is creating and modifying.
        /// </summary>
        object CurrentValue { get; set; }

        /// <summary>
        /// The host control of the hosted editor.
        /// </summary>
        UserControl HostControl { get; }

        /// <summary>
        /// The alignment of the contents of the hosted editor.
        /// </summary>
        object Alignment { get; }

        /// <summary>
        /// True if the hosted editing control is allowed to resize as needed
        /// </summary>
        bool DynamicallyChangeEditingControlBounds { get; }

        /// <summary>
        /// Returns the current bounds of the in place editor
        /// </summary>
        Melmedex.UI.Toolkit.Drawing.RectangleF InPlaceEditingControlBounds { get; }

        /// <summary>
        /// Returns the minimum bounds of the hosted editing control.
        /// </summary>
        Melmedex.UI.Toolkit.Drawing.RectangleF InPlaceEditingControlMinimumBounds { get; }

        /// <summary>
        /// Returns the maximum bounds of the hosted editing control.
        /// </summary>
        Melmedex.UI.Toolkit.Drawing.RectangleF InPlaceEditingControlMaximumBounds { get; }

        /// <summary>
        /// This method is called when the InPlaceEditingControlBounds is changed. This allows
        /// the host to process the newly changed bounds of the editing control.
        /// </summary>
        void ProcessInPlaceEditingControlBoundsChanged();

        /// <summary>
        /// Request an edit from the host.
        /// </summary>
        void BeginEdit();

        /// <summary>
        /// Comlete the edit
        /// </summary>
        void EndEdit();

        /// <summary>
        /// Comlete or cancel the edit - it should've been canceled.
        /// </summary>
        /// <param name="cancel"></param>
        void EndEdit(bool cancel);
    }
}
