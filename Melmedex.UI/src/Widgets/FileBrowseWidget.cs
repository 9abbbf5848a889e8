/*
 * Lays out file and folder browse widgets in a one-row table. The text box from the base class
 * fills the stretching first column, and the browse button sits in a fixed 70-unit second column.
 * Both classes build the same grid and differ only in spec type and base class.
 */
using Melmedex.UI.Toolkit;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Widgets
{
    internal class FileBrowseWidget : FileBrowseWidgetBase<TableLayoutPanelObsolete>
    {
        public FileBrowseWidget(FilePathSpec spec, TableLayoutPanelObsolete uiObject)
            : base(spec, uiObject)
        {
            uiObject.AddColumn(SizeType.Percent, 100);
            uiObject.AddColumn(SizeType.Absolute, 70);

            uiObject.AddRow(SizeType.Percent, 100);

            uiObject.SetCell(_textBox, 0, 0);
            uiObject.SetCell(_browseButton, 0, 1);
        }
    }

    internal class FolderBrowseWidget : FolderBrowseWidgetBase<TableLayoutPanelObsolete>
    {
        public FolderBrowseWidget(DirectoryPathSpec spec, TableLayoutPanelObsolete uiObject)
            : base(spec, uiObject)
        {
            uiObject.AddColumn(SizeType.Percent, 100);
            uiObject.AddColumn(SizeType.Absolute, 70);

            uiObject.AddRow(SizeType.Percent, 100);

            uiObject.SetCell(_textBox, 0, 0);
            uiObject.SetCell(_browseButton, 0, 1);
        }
    }
}
