using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    ///<summary>
    /// A persitable toolbox entry - used as a drop in replacement of <see cref="ToolboxEntry"/>
    ///</summary>
    public class PersistableToolboxEntry : ToolboxEntry, IToolboxEntryPersistence
    {
        #region Fields
        /// <summary>
        /// Starts empty; the constructors overwrite it with the passed id, which may be null.
        /// </summary>
        private string _persistentId = string.Empty;
        #endregion

        #region Constructor

        /// <summary>
        /// The persistent id is the only thing added; all other state comes from ToolboxEntry.
        /// </summary>
        public PersistableToolboxEntry(string text, string group, object tag, string persistentId)
            : base(text, group, tag)
        {
            _persistentId = persistentId;
        }

        public PersistableToolboxEntry(string text, string group, Image image, object tag, string persistentId)
            : base(text, group, image, tag)
        {
            _persistentId = persistentId;
        }

        #endregion

        #region IToolboxEntryPresistence Members
        /// <summary>
        /// A string representation for identifying this entry.
        /// </summary>
        public string PersistentId
        {
            get
            {
                return _persistentId;
            }
        }
        #endregion
    }
}
