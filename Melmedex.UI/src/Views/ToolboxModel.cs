using System;
using System.Collections.Generic;
using Melmedex.Core.Events;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Base class to build a custom ToolboxModel class.
    /// </summary>
    public abstract class ToolboxModel : IToolboxModel, IEventObserver
    {
        #region Fields
        protected List<IToolboxEntry> _entries;
        protected List<string> _columnLabels;
        #endregion

        #region Constructor

        /// <summary>
        /// The subscription happens only when a UI manager exists, so models built without a UI
        /// receive no selection events.
        /// </summary>
        public ToolboxModel()
        {
            _entries = new List<IToolboxEntry>();

            //subscribe to selection events, classes derived from this class can get considered selection events by simply overriding "Receive"
            if (UIManager.Instance != null)
            {
                // Only "SELECTION" topics reach Receive; override Receive to handle them.
                UIManager.Instance.EventManager.Subscribe(this, new StandardTopicFilter(new string[] { "SELECTION" }));
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Invoked if this instance has changed
        /// </summary>
        public event EventHandler RequestedRefresh;

        #endregion

        #region Implementation of IToolboxModel

        /// <summary>
        /// Access toolbox entries.
        /// </summary>
        public IToolboxEntry[] Entries
        {
            // Returns a copy, so callers cannot change the model's list through this array.
            get { return _entries.ToArray(); }
        }

        /// <summary>
        /// Can be used to react on drag and drop events. By default the models will be refreshed.
        /// </summary>
        public virtual void OnDragDrop(DragEventArgs args, ToolboxView toolboxView)
        {
            RequestRefresh();
        }

        /// <summary>
        /// Adds an entry after the previous last entry.
        /// </summary>
        public virtual void AddEntry(IToolboxEntry entry)
        {
            // Duplicates and nulls are not checked; the same entry can be added twice.
            _entries.Add(entry);
        }

        /// <summary>
        /// Request a refresh for this toolbox model.
        /// </summary>
        public virtual void RequestRefresh()
        {
            // Raised to the registry, which relays it as its own refresh event.
            if (RequestedRefresh != null)
            {
                RequestedRefresh(this, new Melmedex.UI.Toolkit.EventArgs());
            }
        }

        #endregion

        #region Public

        /// <summary>
        /// Can be used to react on a drag enter event. Returns false by default.
        /// </summary>
        public virtual bool OnDragEnter(DragEventArgs args, ToolboxView toolboxView)
        {
            return false;
        }

        /// <summary>
        /// Can be used to react on double clicked entries.
        /// </summary>
        public virtual void OnEntryDoubleClicked(IToolboxEntry entry, ToolboxView toolboxView)
        {
        }

        public virtual void Receive(IEvent eventInfo)
        {
        }

        /// <summary>
        /// Active in every toolbox view by default; override this to hide the model in some views.
        /// </summary>
        public virtual bool IsActive(ToolboxView toolboxView)
        {
            return true;
        }

        /// <summary>
        /// Optional labels for the individual columns
        /// </summary>
        public List<string> ColumnLabels
        {
            // Null unless assigned, since the constructor does not create the list.
            get { return _columnLabels; }
            set { _columnLabels = value; }
        }
        #endregion
    }
}
