namespace Melmedex.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Melmedex.UI.Views;
    using Melmedex.Utilities;
    using Melmedex.UI.Interfaces;

    internal class ToolboxModelMetaData
    {
        protected Type _modelClass;
        internal ToolboxModelMetaData(Type type)
        {
            _modelClass = type;
            // Shared is the default for models registered without the attribute.
            SharedBetweenWorkspaces = true;
        }

        /// <summary>
        /// Gets the Type of the toolbox model class
        /// </summary>
        internal Type ModelClass
        {
            get
            {
                return _modelClass;
            }
        }

        /// <summary>
        /// Gets or sets whether the toolbox model instance should
        /// be shared between sessions/workspaces. Default is true.
        /// </summary>
        internal bool SharedBetweenWorkspaces
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A registry for toolbox model instances
    /// </summary>
    internal class ToolboxModelRegistry : IEnumerable<ToolboxModelMetaData>, IRegistryLoadTransaction
    {
        static Type ToolboxModelAttrType = typeof(ToolboxModelAttribute);

        /// <summary>
        /// Initializes the toolbox model registry
        /// </summary>
        internal void Init()
        {

        }

        /// <summary>
        /// Gets a list of metadata for models that this registry will create
        /// </summary>
        internal ToolboxModelMetaData[] RegisteredHandlers
        {
            get
            {
                ToolboxModelMetaData[] res = new ToolboxModelMetaData[_registeredModels.Count];
                _registeredModels.CopyTo(res, 0);
                return res;
            }
        }

        /// <summary>
        /// Scans the assembly for classes that implement IToolboxModel and are defined with the ToolboxModelAttribute
        /// </summary>
        /// <param name="assembly">assembly to scan</param>
        internal void RegisterAllFromAssembly(Assembly assembly)
        {
            Type ToolboxModelType = typeof(IToolboxModel);
            foreach (Type type in ExportedTypeCache.GetTypes(assembly))
            {
                if (type.IsClass && !type.IsAbstract && type.IsPublic && ToolboxModelType.IsAssignableFrom(type) && type.IsDefined(ToolboxModelAttrType, false))
                {
                    // IsDefined guarantees at least one attribute, so index 0 is present.
                    ToolboxModelAttribute attr = type.GetCustomAttributes(ToolboxModelAttrType, false)[0] as ToolboxModelAttribute;
                    this.RegisterModelMetaData(type, attr);
                }
            }
        }

        /// <summary>
        /// Explicitly registers a toolbox model by its type
        /// </summary>
        /// <param name="type">implementation type of the IToolboxModel</param>
        internal void RegisterModelMetaData(Type type)
        {
            var metaData = new ToolboxModelMetaData(type);
            if (type.IsDefined(ToolboxModelAttrType, false))
            {
                ToolboxModelAttribute attr = type.GetCustomAttributes(ToolboxModelAttrType, false)[0] as ToolboxModelAttribute;
                metaData.SharedBetweenWorkspaces = attr.SharedInstanceBetweenWorkspaces;
            }
            // Duplicates are not checked; registering a type twice yields two entries and, for
            // unshared models, two instances.
            _registeredModels.Add(metaData);
        }

        /// <summary>
        /// Explicitly registers a toolbox model by its type using already existing toolbox model attribute.
        /// </summary>
        /// <param name="type">implementation type of the IToolboxModel</param>
        /// <param name="attr">instance of the ToolboxModelAttribute which will be attached to the type</param>
        internal void RegisterModelMetaData(Type type, ToolboxModelAttribute attr)
        {
            var metaData = new ToolboxModelMetaData(type);
            metaData.SharedBetweenWorkspaces = attr.SharedInstanceBetweenWorkspaces;
            _registeredModels.Add(metaData);
        }

        /// <summary>
        /// Merges all registered toolbox models into this object.
        /// </summary>
        /// <param name="another">other registry instance</param>
        internal void Add(ToolboxModelRegistry another)
        {
            foreach (ToolboxModelMetaData md in another)
            {
                _registeredModels.Add(md);
            }
        }

        /// <summary>
        /// Creates a list of instances of IToolboxModel classes from the registered
        /// classes.
        /// </summary>
        /// <returns>Collection of IToolboxModel instances.</returns>
        public List<IToolboxModel> CreateModelInstances()
        {
            List<IToolboxModel> res = new List<IToolboxModel>();
            foreach (ToolboxModelMetaData model in _registeredModels)
            {
                IToolboxModel instance = null;
                if (model.SharedBetweenWorkspaces)
                {
                    // Shared instances are static and keyed by the metadata object, so every
                    // registry holding the same metadata returns the same model.
                    if (SharedInstances.ContainsKey(model))
                    {
                        instance = SharedInstances[model];
                    }
                    else
                    {
                        // A type that does not implement IToolboxModel yields null here, is cached
                        // as null and is skipped below.
                        instance = Activator.CreateInstance(model.ModelClass) as IToolboxModel;
                        SharedInstances[model] = instance;
                    }
                }
                else
                {
                    instance = Activator.CreateInstance(model.ModelClass) as IToolboxModel;
                }

                if (instance != null)
                    res.Add(instance);
            }
            return res;
        }

        internal bool IsSharedToolboxModel(IToolboxModel model)
        {
            foreach (ToolboxModelMetaData md in _registeredModels)
            {
                // Only an exact type match counts; a subclass instance of a registered model
                // reports not shared.
                if (md.ModelClass == model.GetType())
                    return md.SharedBetweenWorkspaces;
            }
            return false;
        }
        #region IEnumerable<ToolboxModelMetaData> Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return this._registeredModels.GetEnumerator();
        }

        IEnumerator<ToolboxModelMetaData> IEnumerable<ToolboxModelMetaData>.GetEnumerator()
        {
            return this._registeredModels.GetEnumerator();
        }
        #endregion

        #region IRegistryLoadTransaction Members
        public void BeginLoading()
        {
            this._transactionIndex = this._registeredModels.Count;
        }

        public void Commit()
        {
            this._transactionIndex = -1;
        }

        public void Cancel()
        {
            if (this._transactionIndex == -1)
                return;
            // Drops models added since BeginLoading from the end backward; cached shared instances
            // are kept.
            for (int i = this._registeredModels.Count - 1; i >= this._transactionIndex; --i)
            {
                this._registeredModels.RemoveAt(i);
            }
            this._transactionIndex = -1;
        }
        #endregion

        #region Member Vars
        private int _transactionIndex = -1;
        private List<ToolboxModelMetaData> _registeredModels = new List<ToolboxModelMetaData>();
        private static Dictionary<ToolboxModelMetaData, IToolboxModel> SharedInstances = new Dictionary<ToolboxModelMetaData, IToolboxModel>();
        #endregion
    }
}
