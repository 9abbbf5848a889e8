/*
 * Grid layout control. Columns and rows are appended or inserted at an index, each with a SizeType
 * and a value. Controls are then placed into cells by row and column, and the second SetCell
 * overload adds row and column spans. Minimum and maximum width and height bound the panel's size.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
  public interface ITableLayoutPanel : IControl
  {
    int RowCount { get; }
    int ColumnCount { get; }

    int MinimumWidth { get; set; }
    int MinimumHeight { get; set; }
    int MaximumWidth { get; set; }
    int MaximumHeight { get; set; }

    BorderStyle BorderStyle { get; set; }

    /// <summary>
    /// AddColumn appends, while InsertColumn takes an index; the row methods below follow the same
    /// pattern.
    /// </summary>
    void AddColumn(SizeType sizeType, int value);
    void InsertColumn(int index, SizeType sizeType, int value);

    void AddRow(SizeType sizeType, int value);
    void InsertRow(int index, SizeType sizeType, int value);

    void SetCell(IControl ctrl, int row, int column);
    void SetCell(IControl ctrl, int row, int column, int rowSpan, int colSpan);

    void SetCallbackObject(ITableLayoutPanelCallback obj);
  }
}
