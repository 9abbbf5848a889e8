namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Action carried out when an option has been selected in a grid view cell.
    /// </summary>
    public interface ISelectedOptionAction
    {
        /// <summary>
        /// Runs once an option has been chosen in a grid cell.
        /// </summary>
        void Execute(Melmedex.UI.Toolkit.GridViewCellEditEventArgs args);
    }
}
