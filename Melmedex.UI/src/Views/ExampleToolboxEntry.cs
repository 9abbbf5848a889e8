using System.Collections.Generic;
using Melmedex.Core;
using Melmedex.Core.Events;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities;
using DragEventArgs = Melmedex.UI.Toolkit.DragEventArgs;
using Message = Melmedex.Core.Locale.Message;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Example how to add a simple tool box Entry to the standard tool box.
    /// </summary>
    /// <remarks>
    /// In case you need a shorthand non persistent method to add tool box items you can use this class to add simple IToolboxItems.
    /// Note: Tool box items added this way can only be added programmatically in extensions and are not persistent. 
    /// </remarks>
    public class ExampleToolboxEntry : IToolboxEntry
    {
        #region Fields

        private string _text;
        private bool _showInToolBoxByDefault;

        #endregion

        #region Constructor

        /// <summary>
        /// The show-by-default flag starts false here, unlike ToolboxEntry where it starts true.
        /// </summary>
        public ExampleToolboxEntry(string text)
        {
            _text = text;
        }

        #endregion

        #region IToolboxEntry Members

        public string Text
        {
            get { return _text; }
        }

        public string Group
        {
            get { return "MyGroup"; }
        }

        /// <summary>
        /// The help id and tooltip text are fixed for every instance.
        /// </summary>
        public string ToolTipHelpId
        {
            get { return "wbtt1"; }
        }

        public string ToolTipText
        {
            get { return "Some content"; }
        }


        /// <summary>
        /// A null image, so the toolbox shows the entry without an icon.
        /// </summary>
        public Image Image
        {
            get { return null; }
        }


        public Image StateImage
        {
            get { return null; }
        }

        /// <summary>
        /// The entry is its own tag, so handlers receiving the tag get this instance back.
        /// </summary>
        public object Tag
        {
            get { return this; }
        }

        /// <summary>
        /// Enabled only for the two exact texts below; the comparison is case sensitive. Setting
        /// Enabled has no effect.
        /// </summary>
        public bool Enabled
        {
            get { return _text == "Jordan" || _text == "Taylor"; }
             set { }
        }

        public bool Visible
        {
            get { return true; }
        }

        public bool ShowInToolBoxByDefault
        {
            get { return _showInToolBoxByDefault; }
            set { _showInToolBoxByDefault = value; }
        }

        /// <summary>
        /// No extra table cells are supplied.
        /// </summary>
        public List<TableCellInfo> Cells { get { return null; } }

        #endregion
    }
}
