/*
 * Keeps a nesting counter of project and design point operations, so the active workspace stays
 * disabled from the first "about to" event until the matching completion or failure brings the
 * count back to zero. The constructor subscribes to the event manager. Receive raises or lowers
 * the counter per event, and ResetLevel restores the idle state: workspace enabled, refresh
 * allowed, caches cleared. For example, ProjectAboutToSave then DesignPointAboutToChange gives a
 * level of 2, DesignPointChanged gives 1, and ProjectSaved reaches 0 and calls ResetLevel.
 */
using Melmedex.Core.Events;
using Melmedex.Core.Commands;
using Melmedex.Utilities;
using Melmedex.UI.Views;
using Melmedex.UI.Toolkit.WindowManager;
using Melmedex.UI.Toolkit.Base;

namespace Melmedex.UI
{
    internal class UIMediatingEventObserver : IEventObserver
    {
        #region Member Fields

        const string DesignPointEventTopic = "DesignPoint";
        const string DesignPointChangedEventName = "DesignPointChanged";
        const string DesignPointAboutToChangeEventName = "DesignPointAboutToChange";
        /// <summary>
        /// Depth of operations in progress; 0 means idle, and ResetLevel puts it back to 0.
        /// </summary>
        int _level = 0;
        UIManager _ui;
        /// <summary>
        /// Set by DesignPointAboutToChange, so a DesignPointChanged only lowers the level when its
        /// start was counted.
        /// </summary>
        bool _gotAboutToChange;

        #endregion

        #region Friend Methods and Contructors

        internal UIMediatingEventObserver(UIManager ui)
        {
            _ui = ui;
            // Filtering ensures Receive method is only called for project and design point events
            this._ui.EventManager.Subscribe(this, new StandardTopicFilter(new string[]
            {
                "Project",
                UIMediatingEventObserver.DesignPointEventTopic
            }));
        }

        internal UIMediatingEventObserver() { }
        
        #endregion

        #region Effect on UI

        public virtual void Receive(IEvent eventInfo)
        {
            if (eventInfo.Topic == "Project")
            {
                // Each of these seven start events adds one nesting level; the matching completed
                // or failed events below remove it.
                if ((eventInfo.Name == "ProjectAboutToArchive")
                    || (eventInfo.Name == "ProjectAboutToDiffArchive")
                    || (eventInfo.Name == "ProjectAboutToSave")
                    || (eventInfo.Name == "ProjectAboutToReplace")
                    || (eventInfo.Name == "ProjectAboutToRecover")
                    || (eventInfo.Name == "ProjectAboutToUnarchive")
                    || (eventInfo.Name == "ProjectAboutToRevert"))
                {
                    _level++;
                    // These operations swap project content, so views drop their selection; a
                    // replace flagged as a merge is excluded and keeps view state.
                    if ((eventInfo.Name == "ProjectAboutToReplace"
                        && !UIManager.IsMergingProject(eventInfo))
                        || eventInfo.Name == "ProjectAboutToRecover"
                        || eventInfo.Name == "ProjectAboutToUnarchive"
                        || eventInfo.Name == "ProjectAboutToRevert")
                    {
                        
                        foreach (View view in ViewHelper.GetAllViews(null))
                        {
                            // Clearing happens inside the view's selection change transaction,
                            // which the using block disposes right after.
                            using (view.SelectionChangeTransaction)
                            {
                                view.ClearSelection();
                            }
                            // Unhooking and refreshing happen only for the outermost operation, so
                            // nested starts don't repeat them.
                            if (_level == 1)
                            {
                                view.UnhookViewModel(view.Model);
                            }
                            // Mark the view dirty so the the display is updated once the mods are
                            // over... even if the UI level has decreased to 0 by then.
                            view.Dirty = true;
                        }
                        if (_level == 1)
                        {
                            _ui.Refresh();
                        }
                    }
                    // Refresh stays off while the level is above zero; ResetLevel turns it back
                    // on.
                    _ui.NeedRefresh = false;

                    // Disable the workspace that doesn't have the Project tree ( e.g. Mechancial )
                    this._ui.GetActiveWorkspace().Enabled = false;
                    return;
                }
            }
            if (eventInfo.Topic == UIMediatingEventObserver.DesignPointEventTopic
                && eventInfo.Name == UIMediatingEventObserver.DesignPointAboutToChangeEventName)
            {
                _level++;
                _gotAboutToChange = true;
                // Disable the workspace that doesn't have the Project tree ( e.g. Mechancial )
                this._ui.GetActiveWorkspace().Enabled = false;
                return;
            }

            // A generic failure ends all nesting at once, whatever the current level is.
            if (eventInfo.Topic == "Project"
                && eventInfo.Name == "ProjectOperationFailed"
                )
            {
                ResetLevel();
                return;
            }
            if (eventInfo.Topic == "Project"
                && (eventInfo.Name == "ProjectReplaced"
                || eventInfo.Name == "ProjectRecovered"
                || eventInfo.Name == "ProjectUnarchived"
                || eventInfo.Name == "ProjectReverted"
                || eventInfo.Name == "ProjectArchived"
                || eventInfo.Name == "ProjectDiffArchived"
                || eventInfo.Name == "ProjectSaved"
                || eventInfo.Name == "ProjectSaveFailed"
                || eventInfo.Name == "ProjectReplaceFailed"
                || eventInfo.Name == "ProjectArchiveFailed"
                || eventInfo.Name == "ProjectDiffArchiveFailed"
                || eventInfo.Name == "ProjectUnarchiveFailed"
                || eventInfo.Name == "ProjectRecoverFailed"
                || eventInfo.Name == "ProjectRevertFailed"))
            {
                _level--;
                // The <= test also catches a completion with no counted start: ProjectSaved at
                // level 0 gives -1, and ResetLevel sets it back to 0.
                if (_level <= 0)
                {
                    ResetLevel();
                }
                return;
            }
            if (eventInfo.Topic == UIMediatingEventObserver.DesignPointEventTopic
                && eventInfo.Name == UIMediatingEventObserver.DesignPointChangedEventName && _gotAboutToChange)
            {
                _level--;
                _gotAboutToChange = false;
                if (_level <= 0)
                {
                    ResetLevel();
                }
                return;
            }
        }

        #endregion

        #region Helper Field

        /// <summary>
        /// Returns the observer to idle: level 0, workspace enabled, refresh allowed and the simple
        /// cache cleared.
        /// </summary>
        internal void ResetLevel()
        {
            _level = 0;
            this._ui.GetActiveWorkspace().Enabled = true;

            _gotAboutToChange = false;
            _ui.NeedRefresh = true;
            UIUtilities.ClearSimpleCache();

            foreach (View view in ViewHelper.GetAllViews("Data"))
            {
                // In ASim mode, a data view whose workspace has no current tab, or whose tab has
                // no source, loses its tree context.
                if (ApplicationConfiguration.DefaultConfiguration.IsASimMode)
                {
                    if (view.Workspace.CurrentTab == null || view.Workspace.CurrentTab.Source == null)
                    {
                        DataView dataView = view as DataView;
                        if (dataView != null)
                        {
                            dataView.TreeContext = null;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
