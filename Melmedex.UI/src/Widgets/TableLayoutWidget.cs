namespace Melmedex.UI.Widgets
{
    /// <summary>
    /// Layout holder that adds nothing to the base widget beyond its spec and UI object.
    /// </summary>
    internal class TableLayoutWidget<T> : Widget<T> where T : class
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="spec"></param> <DataSpec>Dataspec object</DataSpec>
        /// <param name="uiObject"></param> <T>UI Object</T>
        public TableLayoutWidget(Core.DataSpecs.DataSpec spec, T uiObject)
            : base(spec, uiObject)
        {
        }
    }
}
