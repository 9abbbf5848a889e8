/*
 * Provides a path editor made of a text box and a browse button, with file and folder variants
 * that fill the text from a dialog. A click calls the virtual ProcessBrowseClick and copies its
 * result into the text box only on OK. The file and folder bases override it to open their dialog,
 * starting in a folder that GetValidFolder works out from the current text. The two concrete
 * widgets lay the box and button out in a table panel, and the value read and written is always
 * the text box content.
 */
using System.IO;

using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
    internal class BrowseWidget<T> : Widget<T> where T : class
    {
        protected TextBox _textBox;
        protected Button _browseButton;

        /// <summary>
        /// The text box and button are only created here; the layout subclasses place them in their
        /// panel.
        /// </summary>
        public BrowseWidget(PathSpec spec, T uiObject)
            : base(spec, uiObject)
        {
            _textBox = new TextBox();
            _textBox.Text = string.Empty;
            _textBox.Tag = this;
            _textBox.Enabled = true;
            _browseButton = new Button(Message.Format("Browse"));
            _browseButton.Click += new EventDelegate(Browse_Click);
        }

        public TextBox TextBox
        {
            get { return _textBox; }
        }

        internal override void SetValue(string displayText)
        {
            _textBox.Text = displayText;
        }

        internal override void SetValue(object value)
        {
            _textBox.Text = value as string;
        }

        /// <summary>
        /// Null signals no change: it is returned when the text equals oldValue, otherwise the
        /// current text, which may be empty.
        /// </summary>
        internal override object GetValue(object oldValue)
        {
            if (oldValue != null && oldValue as string == _textBox.Text)
            {
                return null;
            }
            return _textBox.Text;
        }

        /// <summary>
        /// Turns a path into a folder to start a dialog in: an existing file gives its directory,
        /// so a relative "logs\run.txt" gives the full path of "logs", and an existing directory
        /// gives its own full path. Paths that do not exist yield null.
        /// </summary>
        protected string GetValidFolder(string initDir)
        {
            if (File.Exists(initDir) == true)
            {
                initDir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(initDir));
            }
            else if (Directory.Exists(initDir) == true)
            {
                initDir = System.IO.Path.GetFullPath(initDir);
            }
            else
            {
                return null;
            }
            DirectoryInfo directoryInfo = new DirectoryInfo(initDir);
            // A hidden folder is also rejected with null, as for a missing path.
            if ((directoryInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden)
            {
                return null;
            }
            return initDir;
        }

        /// <summary>
        /// The default has no dialog: it returns the current text with OK, so a click leaves the
        /// value as it was. Subclasses override it to show a dialog.
        /// </summary>
        protected virtual DialogResult ProcessBrowseClick(out string browsedText)
        {
            browsedText = _textBox.Text;
            return DialogResult.OK;
        }

        private void Browse_Click(object sender, EventArgs args)
        {
            string text;
            // Only an OK result writes the chosen path; any other result keeps the old text.
            if (this.ProcessBrowseClick(out text) == DialogResult.OK)
            {
                _textBox.Text = text;
            }
        }
    }

    internal class FileBrowseWidgetBase<T> : BrowseWidget<T> where T : class
    {
        protected FilePathSpec _spec;

        public FileBrowseWidgetBase(FilePathSpec spec, T uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
        }

        protected override DialogResult ProcessBrowseClick(out string browsedText)
        {
            // The start folder is null when the text is not an existing, visible path, and a null
            // spec passes no extension filter.
            return FileDialog.ShowOpenDialog((Window)null, GetValidFolder(_textBox.Text), _spec != null ? _spec.ExtensionFilter : null, 0, out browsedText);
        }
    }

    internal class FolderBrowseWidgetBase<T> : BrowseWidget<T> where T : class
    {
        protected DirectoryPathSpec _spec;

        public FolderBrowseWidgetBase(DirectoryPathSpec spec, T uiObject)
            : base(spec, uiObject)
        {
            _spec = spec;
        }

        protected override DialogResult ProcessBrowseClick(out string browsedText)
        {
            // Same start-folder rule as the file variant.
            string initDir = GetValidFolder(_textBox.Text);
            return FolderBrowserDialog.ShowFolderBrowserDialog((Window)null, initDir, out browsedText);
        }
    }

    internal class FileBrowseWidget2 : FileBrowseWidgetBase<TableLayoutPanel>
    {
        public FileBrowseWidget2(FilePathSpec spec, TableLayoutPanel uiObject)
            : base(spec, uiObject)
        {
            // Two columns, a fixed 100 and a 70 percent one, and a single full-height row hold the
            // text box and browse button.
            uiObject.Columns.Add(TableLayoutSizeType.Absolute, 100);
            uiObject.Columns.Add(TableLayoutSizeType.Percent, 70);
            uiObject.Rows.Add(TableLayoutSizeType.Percent, 100);
            uiObject.Controls.Add(_textBox, 0, 0);
            uiObject.Controls.Add(_browseButton, 0, 1);
        }
    }

    internal class FolderBrowseWidget2 : FolderBrowseWidgetBase<TableLayoutPanel>
    {
        public FolderBrowseWidget2(DirectoryPathSpec spec, TableLayoutPanel uiObject)
            : base(spec, uiObject)
        {
            // Same layout as the file widget.
            uiObject.Columns.Add(TableLayoutSizeType.Absolute, 100);
            uiObject.Columns.Add(TableLayoutSizeType.Percent, 70);
            uiObject.Rows.Add(TableLayoutSizeType.Percent, 100);
            uiObject.Controls.Add(_textBox, 0, 0);
            uiObject.Controls.Add(_browseButton, 0, 1);
        }
    }
}
