/*
 * Hosts a header and one content control in a one-column table: row 0 holds the header at its own
 * height, and row 1 takes all remaining space and receives whatever is assigned to MainControl.
 * The header feeds back into the explorer through two events: a mouse drag pins it, and a focus
 * change is passed on to the content. PreferredSize pads the table's own preferred size for
 * padding and border, then clamps the result between 100x100 and half the current screen.
 * Expanding and collapsing switch which directions the window may be resized.
 */
using System;
using Melmedex.UI.Toolkit.Drawing;
using Melmedex.Utilities;

namespace Melmedex.UI.Toolkit.PodsAndExplorers
{
  public class Explorer : PodExplorerBase
  {
    public Explorer() : base()
    {
      Size = new Size(350, 200);

      // Row 0 starts at zero height and row 1 at 100 percent, so until the header height is
      // written below, all space goes to the content row.
      _tableLayout = new TableLayoutPanel();
      _tableLayout.Columns.Add(TableLayoutSizeType.Percent, 100);
      _tableLayout.Rows.Add(TableLayoutSizeType.AutoSize, 0);
      _tableLayout.Rows.Add(TableLayoutSizeType.Percent, 100);

      SetControl(_tableLayout);

      _explorerHeader = new ExplorerHeader(this);
      // The header must exist before this line because the first row's height is read from it.
      _tableLayout.Rows[0].Value = _explorerHeader.HeaderHeight;

      _tableLayout.Controls.Add(_explorerHeader, 0, 0);

      _explorerHeader.LocationChangedByMouse += new EventHandler(_explorerHeader_LocationChangedByMouse);
      _explorerHeader.GotFocus += new EventDelegate(_explorerHeader_GotFocus);
    }

    /// <summary>
    /// Focus landing on the header is handed to the content control; while no content is set,
    /// nothing happens.
    /// </summary>
    private void _explorerHeader_GotFocus (object sender, EventArgs args)
    {
      if (MainControl != null)
        MainControl.Focus();
    }

    public Explorer( string text ) : this()
    {
      Text = text;
    }

    public override ToolBar ToolBar
    {
      get { return _explorerHeader.ToolBar; }
    }

    public override Control MainControl
    {
      set
      {
        // Assigning the control that is already set does nothing, so it is not added to the table
        // a second time.
        if (value != MainControl)
        {
          base.MainControl = value;
          // Add takes the row first: the content goes in row 1, the fill row added in the
          // constructor, column 0.
          _tableLayout.Controls.Add(value, 1, 0);
        }
      }
    }

    /// <summary>
    /// The cast holds because Header always returns the ExplorerHeader built in the constructor.
    /// </summary>
    public bool Pinned
    {
      get { return ((ExplorerHeader) Header).Pinned; }
      set { ((ExplorerHeader) Header).Pinned = value; }
    }

    protected override PodExplorerHeaderBase Header
    {
      get
      {
        return _explorerHeader;
      }
    }

    protected override TableLayoutPanel MainTableLayout
    {
      get { return _tableLayout; }
    }

    public override Size PreferredSize
    {
      get
      {
        Size prefSize = _tableLayout.PreferredSize;
        prefSize.Width += 11; // 5px for padding on left +right each.  and 1 px for border
        prefSize.Height += 10; // 5px for top,bottom each and 1 px for border

        // When the control is not on any screen, the primary screen's bounds set the upper limit.
        Screen screen = Screen.FindScreenFromControl(this);
        if (screen == null)
          screen = Screen.PrimaryScreen;

        Rectangle screenBounds = screen.Bounds;
        Size maxSize = new Size(screenBounds.Width/2, screenBounds.Height/2);
        Size minSize = new Size(100, 100);

        // The upper limit is applied before the lower one, so on a screen under 200 pixels the 100
        // minimum wins. Example: a 600x150 table gives 611x160, which fits under 960x540 on a
        // 1920x1080 screen and is kept; a 40x30 table gives 51x40, which is raised to 100x100.
        if (prefSize.Width > maxSize.Width)
          prefSize.Width = maxSize.Width;
        if (prefSize.Height > maxSize.Height)
          prefSize.Height = maxSize.Height;
        if (prefSize.Width < minSize.Width)
          prefSize.Width = minSize.Width;
        if (prefSize.Height < minSize.Height)
          prefSize.Height = minSize.Height;
        return prefSize;
      }
    }

    protected override void OnExpanded(EventArgs args)
    {
      base.OnExpanded(args);
      // Expanded explorers can be resized in every direction; collapsed ones only horizontally.
      Resizable = BorderlessDialog.ResizeDirections.All;
    }

    protected override void OnCollapsed(EventArgs args)
    {
      base.OnCollapsed(args);
      Resizable = BorderlessDialog.ResizeDirections.Horizontal;
    }

    /// <summary>
    /// Any mouse move of the header pins the explorer; nothing in this class unpins it again.
    /// </summary>
    void _explorerHeader_LocationChangedByMouse(object sender, System.EventArgs e)
    {
      Pinned = true;
    }

    private TableLayoutPanel _tableLayout;
    private ExplorerHeader _explorerHeader;
  }
}
