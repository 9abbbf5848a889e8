/*
 * A table view registered as "Progress Monitors" that shows the shared ProgressModel.
 * UpdateProgressViews lets progress code report a change: it notifies the model and refreshes
 * every view registered under this name. Refresh redraws the grid only while the view is visible,
 * but it raises ViewUpdated on every call.
 */
using System;
using Melmedex.UI.Attributes;
using Melmedex.UI.Standard;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities.Table;

namespace Melmedex.UI.Views
{
	[RegisterView(ViewName, ViewCategory.Other)]
	public class ProgressView : TableView
	{
		public const String ViewName = "Progress Monitors";
		
		public delegate void ViewUpdatedDelegate();
		public event ViewUpdatedDelegate ViewUpdated;

        internal static void UpdateProgressViews(ProgressStateObserver progress)
        {
            ProgressModel model = ProgressModel.Instance;
            if (model != null)
            {
                model.NotifyObservers(ViewModelEvent.UPDATE);
            }
            // Reaches all views registered under ViewName; each one redraws only if it is visible.
            foreach (View view in ViewHelper.GetAllViews(ViewName))
            {
                view.Refresh();
            }
        }

        public ProgressView(String name)
            : base(name)
        {
            this.TableModel = ProgressModel.Instance;
        }

        public override String ViewMenuText
        {
            get { return Core.Locale.Message.Format("Progress"); }
        }

        protected override void HookViewModel(ViewModel model)
        {
            if (model is ProgressModel)
            {
                base.HookViewModel(model);
            }
        }

        /// <summary>
        /// Left empty, so the model stays attached once it is hooked.
        /// </summary>
        public override void UnhookViewModel(ViewModel model)
        {
        }

        public override void Refresh()
        {
            if (Visible)
                base.Refresh();
            this.InvokeViewUpdated();
        }

        private void InvokeViewUpdated()
        {
            if (ViewUpdated != null)
            {
                ViewUpdated();
            }
        } 
        
        protected override void AssignColumnProperties(GridViewColumnCollection columns)
        {
            base.AssignColumnProperties(columns);

            // Set minimum column width for the progress column to be 40.
            // Otherwise, it will collapse resulting in a hard to click Stop button
            if (columns.Count == 3)
            {
                // The count check keeps index 2 in range when the grid has fewer than three
                // columns.
                columns[ProgressModel.PROGRESS_COLUMN].MinimumWidth = 40;
            }
        }
    }
}
