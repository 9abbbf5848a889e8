/*
 * Wraps a grid button cell as a widget built from an icon spec. The widget stores itself in the
 * cell's Tag so the cell leads back to it, and keeps optional read-only cell data.
 */
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Widgets
{
  internal class IconCellWidget : Widget<GridViewButtonCell>
  {
    private object _cellData;
    public IconCellWidget(IconSpec spec, GridViewButtonCell buttonCell)
      : base(spec, buttonCell)
    {
      if (buttonCell != null)
      {
        buttonCell.Tag = this;
      }
    }

    public IconCellWidget(IconSpec spec, GridViewButtonCell buttonCell, object cellData) :
      this(spec, buttonCell)
    {
      _cellData = cellData;
    }

    public object CellData
    {
      get
      {
        return _cellData;
      }
    }
  }
}
