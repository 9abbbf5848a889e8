namespace Melmedex.UI.Views
{
    /// <summary>
    /// This class defines string constants used for our own purposes.
    /// Strings used by the .NET framework are not part of this class.
    /// </summary>
    internal class Constants
    {
        /// <summary>
        /// Shared name for the chart view, so every lookup uses one spelling.
        /// </summary>
        public const string SceneGraphChartViewName = "GraphScene";
    }
}
