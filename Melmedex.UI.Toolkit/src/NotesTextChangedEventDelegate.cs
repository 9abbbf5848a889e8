namespace Melmedex.UI.Toolkit
{
    /// <summary>
    /// Event handler delegate type for when the text displayed 
    /// in a Notes control (as set by the user of that controller)
    /// changes.  Included is the new text.
    /// </summary>
    /// <remarks>
    /// This event will only be fired when the controller reacts to the text change 
    /// of a TextBox datamanager contained in the notes control.
    /// </remarks>
    /// <param name="sender"></param>
    /// <param name="notes"></param>
    public delegate void NotesTextChangedEventDelegate(object sender, string notes);
}
