namespace Melmedex.UI
{
    using System;
    using Melmedex.UI.Views;

    /// <summary>
    /// GUI Operation Toolbox.Implements the toolbox entries
    /// </summary>
    [ToolboxModel]
    public class GuiOperationToolboxModel : ToolboxModel
    {
        #region Fields

        /// <summary>
        /// The entity for the toolbox
        /// </summary>
        private GuiEntity_ToolBox _toolboxEntity = new GuiEntity_ToolBox();

        /// <summary>
        /// The selection data for the toolbox
        /// </summary>
        private SelectionMetaData _selectionMetaData = new SelectionMetaData();

        #endregion

        /// <summary>
        /// Initializes a new instance of the GuiOperationToolBoxModel class
        /// </summary>
        public GuiOperationToolboxModel()
        {

        }

        /// <summary>
        /// Populates the toolbox with the commands
        /// </summary>
        /// <param name="guiOperationSource">The commands used for the toolbox</param>
        internal void PopulateToolBox(GuiOperationRegistry guiOperationSource)
        {
            // Only operations flagged as toolbox items are added, and their selection metadata is
            // merged so Refresh can match all of them against a view in one pass.
            foreach (GuiOperationMetaData mitem in guiOperationSource)
            {
                if (mitem.IsToolBoxItem)
                {
                    _selectionMetaData.AccumulateMetaData(mitem.SelectionMetaData);
                    _toolboxEntity.AddOperation(mitem);
                }
            }
        }

        /// <summary>
        /// Double clicking handling
        /// </summary>
        /// <param name="entry">The toolbox entry that was doubled clicked</param>
        /// <param name="view">The toolbox view in which the toolbox entry exits</param>
        public override void OnEntryDoubleClicked(IToolboxEntry entry, ToolboxView view)
        {
            // Disabled or hidden entries ignore double clicks even if the view still shows them.
            if (!entry.Enabled || !entry.Visible)
            {
                return;
            }
            GuiOperationMetaData metadata = entry.Tag as GuiOperationMetaData;
            if (metadata != null)
            {
                view.InvokeOperation(metadata.OpType);
            }
        }

        /// <summary>
        /// The toolbox is active only while development options are shown.
        /// </summary>
        public override bool IsActive(ToolboxView view)
        {
            return OptionsHelper.ShowDevelopmentOptions;
        }
        /// <summary>
        /// Refreshing
        /// </summary>
        /// <param name="view">The active View</param>
        internal void Refresh(View view)
        {
            SelectionMetaData s = _selectionMetaData.MatchTypes(view);
            _entries.Clear();
            int actionCount = 0;

            foreach (GuiEntity entity in _toolboxEntity.GuiEntityList)
            {
                GuiEntity_ToolBoxItem item = entity as GuiEntity_ToolBoxItem;
                if (item != null)
                {
                    // Once five Quick Actions entries have been added, later Quick Actions items
                    // are skipped without being refreshed; items in other groups are never
                    // limited.
                    if (!((item.ToolBoxItem.Group == QuickActionsGroupName) && (actionCount == NumberOfActions)))
                    {
                        // The entity is refreshed before its Enabled and Visible state is read, so
                        // that state reflects the current view.
                        item.RefreshEntity(null, null, view, s);
                        if (item.Enabled && item.Visible)
                        {
                            this.AddEntry(item.ToolBoxItem);
                            if (item.ToolBoxItem.Group == QuickActionsGroupName)
                            {
                                actionCount++;
                            }
                        }
                    }
                }
            }
            this.RequestRefresh();
        }

        #region Statics

        /// <summary>
        /// The name of the Quick Action Group
        /// </summary>
        internal static string QuickActionsGroupName = "Quick Actions";

        /// <summary>
        /// The maximum number of entries shown in the Quick Action Group
        /// </summary>
        private static readonly int NumberOfActions = 5;

        #endregion

    }
}
