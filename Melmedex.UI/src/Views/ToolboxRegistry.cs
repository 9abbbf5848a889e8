using System;
using System.Collections.Generic;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// A registry to add ToolboxModels.
    /// </summary>
    public class ToolboxRegistry
    {
        #region Fields
        private List<IToolboxModel> _models;
        private Dictionary<string, ToolboxGroup> _groups;
        #endregion

        #region Constructor

        public ToolboxRegistry()
        {
            _models = new List<IToolboxModel>(); 
            _groups = new Dictionary<string, ToolboxGroup>();
        }

        #endregion

        #region Public

        /// <summary>
        /// Add a toolbox model.
        /// </summary>
        /// <param name="model"></param>
        public void Add(IToolboxModel model)
        {
            model.RequestedRefresh += new EventHandler(RegisteredModel_RequestedRefresh);
            _models.Add(model);
        }

        /// <summary>
        /// Returns a ToolboxGroup definition
        /// </summary>
        /// <param name="groupName">group name</param>
        /// <returns>Toolboxgroup if created</returns>
        public ToolboxGroup GetToolboxGroup(string groupName)
        {
            return GetToolboxGroup(groupName, false);
        }

        /// <summary>
        /// Returns a toolboxgroup definition
        /// </summary>
        /// <param name="groupName">group name</param>
        /// <param name="createIfNotFound">if true creates a new toolboxgroup if not found</param>
        /// <returns>Toolboxgroup</returns>
        public ToolboxGroup GetToolboxGroup(string groupName, bool createIfNotFound)
        {
            ToolboxGroup result;
            if(!_groups.TryGetValue(groupName, out result) && createIfNotFound)
            {
                result = new ToolboxGroup(groupName);
                _groups.Add(groupName, result);
            }
            return result;
        }

        #endregion

        #region Internal

        /// <summary>
        /// A copy, so callers cannot add or remove models through it.
        /// </summary>
        internal IToolboxModel[] RegisteredModels
        {
            get { return _models.ToArray(); }
        }

        /// <summary>
        /// Fired if a registered model requests a refresh
        /// </summary>
        internal event EventHandler RegisteredModelRequestedRefresh;

        #endregion

        #region Event handling

        /// <summary>
        /// The sender is replaced by the registry, so listeners cannot tell which model asked for
        /// the refresh.
        /// </summary>
        void RegisteredModel_RequestedRefresh(object sender, EventArgs e)
        {
            if (RegisteredModelRequestedRefresh != null)
            {
                RegisteredModelRequestedRefresh(this, new EventArgs());
            }
        }
        #endregion
    }
}
