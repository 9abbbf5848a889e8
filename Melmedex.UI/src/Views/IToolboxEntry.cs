using System.Collections.Generic;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// One item shown in a toolbox; Group decides which section it appears under and Cells supply
    /// the extra column values.
    /// </summary>
    public interface IToolboxEntry
    {
        /// <summary>
        /// Text to be displayed in the Toolbox.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Entries sharing the same Group string are listed together.
        /// </summary>
        string Group { get; }
        string ToolTipHelpId { get; }

        /// <summary>
        /// The contents of this string will be displayed when the mouse hovers over a toolbox entry.
        /// </summary>
        string ToolTipText { get; }
        
        /// <summary>
        /// Main icon of the entry; StateImage is a separate overlay for its current state.
        /// </summary>
        Image Image { get; }

        Image StateImage { get; }
        object Tag { get; }
        bool Enabled { get; set; }
        bool Visible { get; }
        bool ShowInToolBoxByDefault { get; set; }
        List<TableCellInfo> Cells { get; }
    }

    /// <summary>
    /// Optional second interface for entries whose toolbox state is saved between sessions.
    /// </summary>
    public interface IToolboxEntryPersistence
    {
        /// <summary>
        /// A string representing the entry for toolbox UI persistence.
        /// A null or empty string refers to persistence not supported for the entry
        /// </summary>
        string PersistentId { get; }
    }
}
