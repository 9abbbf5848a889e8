/*
 * Exposes the TableModel behind a view that shows tabular data.
 */
using Melmedex.UI.Views;

namespace Melmedex.UI.Abstract
{
    public interface IUserInteractionTabularView
    {
        TableModel TableModel { get; }
    }
}
