/*
 * Table control built from a column collection and a row collection, where each row holds its own
 * cells. It has switches for row and column headers, a Clear call, and an IGridControlCallback for
 * cell change events.
 */
namespace Melmedex.UI.Toolkit.Interfaces
{
    public interface IGridControl : IControl, System.IDisposable, ITag
    {
        void SetCallbackObject(IGridControlCallback obj);

        IGridColumnCollection Columns
        {
            get;
        }

        IGridRowCollection Rows
        {
            get;
        }

        bool RowHeadersVisible
        {
            get;
            set;
        }

        bool ColumnHeadersVisible
        {
            get;
            set;
        }

        void Clear();
    }
}
