namespace Melmedex.UI.Toolkit.InPlaceEditing
{
    /// <summary>
    /// An editor provides editing support for a particular value, including the GUI
    /// to do the editing. This might mean a cell editor to edit a string in a spreadsheet, 
    /// or a button editor and associated Control to third-party browser, 
    /// 
    /// 
    /// The editor is a client of the IEditorHost, which is a client of the editEngine, which a client
    /// of IEditor, in a cycle.  Let the editEngine be a proxy to and a client of the IEditorHost
    /// in the place of the IEditor, and vice-versa, and this is a DAG.
    /// </summary>
    public interface IEditor
    {
        /// <summary>
        /// The control within which this editor works.
        /// </summary>
        Control Control { get; }

        /// <summary>
        /// Gets the represented value of the editor. If the editor is represented
        /// as a String, return a string.  If the editor represents a logical value
        /// type like an integer (e.g. a spinner), return a boxed value type.
        /// </summary>
        object Value { get; }

        /// <summary>
        /// Returns true if the given given keystroke is a cue for starting or
        /// continuing editing. For example, for a cell editor which edits
        /// a string, the editKeys are the standard text editing keys, e.g. 
        /// alphnumerics, punctuation, but not arrow keys -- these latter pass
        /// on to navigation.
        /// </summary>
        bool IsEditKey(Keys key);

        /// <summary>
        /// Returns true if the given given character is a cue for starting or
        /// continuing editing. For example, for a cell editor which edits
        /// a string, the editKeys are the standard text editing keys, e.g. 
        /// alphnumerics, punctuation, but not arrow keys -- these latter pass
        /// on to navigation.
        /// </summary>
        bool IsEditCharacter(char character);

        /// <summary>
        /// Prepares Editor to do in place editing. This will be called by 
        /// EditEngine when it needs to create editing controls for a data 
        /// manager.  Creation and initialization are separate, so that we can 
        /// keep editors stateless, defining an editor as only a component for 
        /// editing one piece of data type, e.g. a string, an integer, a completer etc. 
        /// Since creation and initialization are separate, one editor can be 
        /// used simultaneousely to edit several cells, or as part of several editcontrols,
        /// e.g. one doesn't have to have one cell editor per cell, as would be the case
        /// if creation happened in the ctor.
        /// </summary>
        void CreateControl();

        /// <summary>
        /// Initializes the editing control, enabling the editing experience for the user.
        /// </summary>
        /// <param name="initValue"></param>
        void InitializeControl(object initValue);

        /// <summary>
        /// When editing has begun, select its contents. This is metaphor-aware, and
        /// knows its own inner workings.  It can be a no-op, depending on the editor's
        /// UI model.
        /// </summary>
        void SelectContent();

        /// <summary>
        /// Destroy control - after this, the editor is conceptually without 
        /// its editing control, since such has been destroyed.  The IEditor 
        /// instance remains, keeping internal state such as current value, for
        /// example, so that geometry caches (such as text measurement)
        /// will not need to be recomputed.
        /// </summary>
        void DestroyControl();
    }
}
