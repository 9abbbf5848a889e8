/*
 * Holds the display data of one toolbox entry as settable properties with no checks beyond the
 * constructor. Both constructors go through the three-argument one, which rejects a null group. As
 * a result, every entry starts with a group, enabled, visible and shown in the toolbox by default.
 * Tooltip help id, tooltip text, images and cells stay null until assigned.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Simple tool box item that can be added to the tool box via an instance of this class.
    /// </summary>
    public class ToolboxEntry : IToolboxEntry
    {
        #region Fields

        private string _text = null;
        private string _group;
        private string _tooltipHelpId;
        private string _tooltipText;
        private bool _enabled;
        private bool _visible;
        private Image _image;
        private Image _stateimage;
        private object _tag;
        private List<TableCellInfo> _cells;

        /// <summary>
        /// Defaults to true through its initializer, unlike the enabled and visible flags, which
        /// the constructor sets.
        /// </summary>
        private bool _showInToolBoxByDefault = true;

        #endregion

        #region Constructor

        public ToolboxEntry(string text, string group, object tag)
        {
            _text = text;
            if (group == null)
            {
                // The entry text is put into the message to identify which entry failed; text
                // itself may be null and is stored as given.
                throw new ArgumentNullException("group", SystemMessage.Format("group is null (for " + text + ")"));
            }
            _group = group;
            _tag = tag;
            _enabled = true;
            _visible = true;
        }

        public ToolboxEntry(string text, string group, Image image, object tag)
            : this(text, group, tag)
        {
            // Runs after the chained constructor, so the null-group check happens before the image
            // is stored.
            _image = image;
        }

        #endregion

        #region IToolboxEntry Members

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public string Group
        {
            get { return _group; }
            // Unlike the constructor, this setter stores whatever it is given.
            set { _group = value; }
        }

        public string ToolTipHelpId
        {
            get { return _tooltipHelpId; }
            set { _tooltipHelpId = value; }
        }

        public string ToolTipText
        {
            get { return _tooltipText; }
            set { _tooltipText = value; }
        }
   
        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public Image StateImage
        {
            get { return _stateimage; }
            set { _stateimage = value; }
        }

        public object Tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        /// <summary>
        /// Used to decide if it is necessary to show this toolboxentry in toolbox
        /// </summary>
        public bool ShowInToolBoxByDefault
        {
            get { return _showInToolBoxByDefault; }
            set { _showInToolBoxByDefault = value; }
        }

        /// <summary>
        /// Null unless assigned, so callers reading Cells must allow for that.
        /// </summary>
        public List<TableCellInfo> Cells { get { return _cells; } set { _cells = value; } }

        #endregion
    }
}
