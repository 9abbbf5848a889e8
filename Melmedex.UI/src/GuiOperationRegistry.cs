namespace Melmedex.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using Melmedex.UI.Interfaces;
    using System;

    /// <summary>
    /// Gui operation registry. This object reference will be passed to all
    /// UIComponentManagers and ExtensionManagers as they are initialized.
    /// </summary>
    internal class GuiOperationRegistry : IEnumerable<GuiOperationMetaData>, IRegistryLoadTransaction
    {
        #region Constructor
        /// <summary>
        /// The context is handed to every metadata entry built by this registry, so entries share
        /// one context instance.
        /// </summary>
        internal GuiOperationRegistry(GuiOperationContext reusableContext)
        {
            this._uiContext = reusableContext;
            this._registeredOperations = new List<GuiOperationMetaData>();
            // Maps each operation type to its position in the list; every change to the list must
            // keep these positions in step.
            this._operationIndex = new Dictionary<Type, int>();
        }
        #endregion Constructor

        #region Public Accessors
        internal List<GuiOperationMetaData> RegisteredOperations {
            get {
                return this._registeredOperations;
            }
        }

        internal Toolkit.ImageLibrary ImageLibrary
        {
            get
            {
                return UIManager.Instance.ImageLibrary;
            }
        }
        #endregion Public Accessors

        #region Registry
        /// <summary>
        /// Adds from another registry instance.
        /// </summary>
        /// <param name="another">The other registry instance.</param>
        internal void Add(GuiOperationRegistry another)
        {
            // Dictionary.Add throws ArgumentException if an operation type from the other registry
            // is already registered here.
            foreach (GuiOperationMetaData gomd in another)
            {
                this._registeredOperations.Add(gomd);
                this._operationIndex.Add(gomd.OpType, this._registeredOperations.Count - 1);
            }
        }

        internal void Remove(GuiOperationRegistry other)
        {
            foreach (GuiOperationMetaData gomd in other)
            {
                this._registeredOperations.Remove(gomd);
                this._operationIndex.Remove(gomd.OpType);
            }

            // Removing from the list shifts later entries down, so the whole index is rebuilt from
            // the remaining list positions.
            this._operationIndex.Clear();
            for (int i = 0; i < this._registeredOperations.Count; ++i)
                this._operationIndex[this._registeredOperations[i].OpType] = i;
        }

        /// <summary>
        /// Registers all Gui operation attributes found in the specified assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        internal void RegisterAllFromAssembly(Assembly assembly)
        {
            foreach (Type type in ExportedTypeCache.GetTypes(assembly))
            {
                // Matches interfaces by full name string, so a type is picked up even when the
                // interface comes from a separately loaded copy of the assembly.
                if (type.GetInterface(this.guiOpContainerIntf) != null || type.GetInterface(this.guiOpIntf) != null || type.GetInterface(this.typedGuiOpIntf) != null)
                    this.RegisterType(type);
            }
        }

        /// <summary>
        /// Registers a single object type that implements IGuiOperation
        /// and has the GuiOperationAttribute applied to it.
        /// </summary>
        /// <param name="type">The type.</param>
        internal void RegisterType(Type type)
        {
            GuiOperationMetaData metaData = GuiOperationMetaData.BuildFromType(type, this._uiContext);
            // Types without the operation attribute are silently skipped rather than rejected.
            if (metaData.GuiOperationAttributeSpecified)
            {
                this._registeredOperations.Add(metaData);
                // Registering the same type twice throws here after the entry was already appended
                // to the list, leaving the list one longer than the index.
                this._operationIndex.Add(metaData.OpType, this._registeredOperations.Count - 1);
            }
        }

        /// <summary>
        /// Registers an operation that was not created through attribution (or cannot be, due
        /// to limitations on defining attributes within a C# lambda expression).
        /// </summary>
        /// <param name="innerOperation">The inner operation.</param>
        /// <param name="metadataAttributes">A collection of C# Attributes, such as GuiOperationAttribute</param>
        internal void RegisterOperation(IGuiOperation innerOperation, IEnumerable<Attribute> metadataAttributes)
        {
            GuiOperationMetaData metaData = GuiOperationMetaData.BuildFromObjectAndAttributes(innerOperation, metadataAttributes, this._uiContext);
            if (metaData.GuiOperationAttributeSpecified)
            {
                this._registeredOperations.Add(metaData);
                this._operationIndex.Add(metaData.OpType, this._registeredOperations.Count - 1);
            }
        }

        /// <summary>
        /// Registers an image directory to the shared ImageLibrary.
        /// </summary>
        /// <param name="path">The path to the folder.</param>
        internal void RegisterImageDirectory(string path)
        {
            UIManager.Instance.ImageLibrary.AddImagesFromDirectory(path);
        }

        /// <summary>
        /// Preloads images for all registered GuiOperations.
        /// </summary>
        internal void LoadAllImages()
        {
            foreach (GuiOperationMetaData metaData in this._registeredOperations)
            {
                // Entries that already carry an image, or name none, are left alone, so calling
                // this again only retries the failures.
                if (metaData.Image == null && !string.IsNullOrEmpty(metaData.ImageName))
                {
                    try
                    {
                        // A missing image is reported as a warning and the loop continues, so one
                        // bad name does not stop loading the rest.
                        metaData.Image = this.ImageLibrary[metaData.ImageName];
                    }
                    catch (Exception ex)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendFormat(
                            "Failed to find image {0} for GuiOperation {1}, OpType={2}",
                            metaData.ImageName,
                            metaData.Name,
                            metaData.OpType);
                        
                        UIManager.Instance.PublishExceptionAsWarning(ex, sb.ToString());
                    }
                }
            }
        }
        #endregion Registry

        #region Query
        /// <summary>
        /// Gets a IGuiOperation ClassMetaData object, given its type.
        /// </summary>
        /// <param name="type">The Type</param>
        /// <returns>ClassMetaData of the IGuiOperation with the specified type.</returns>
        internal GuiOperationMetaData GetMetaDataForType(Type type)
        {
            int index = -1;
            // Lookup by type is a dictionary hit; the name-based queries below are linear scans
            // returning the first match in registration order.
            if (this._operationIndex.TryGetValue(type, out index))
                return this._registeredOperations[index];
            else
                return null;
        }

        /// <summary>
        /// Gets the meta data for the given IGuiOperation by its unique name.
        /// </summary>
        /// <param name="name">The name string.</param>
        /// <returns>Matching ClassMetaData object.</returns>
        internal GuiOperationMetaData GetMetaDataForName(string name)
        {
            foreach (GuiOperationMetaData md in this._registeredOperations)
            {
                if (md.Name == name)
                    return md;
            }
            return null;
        }


        internal GuiOperationMetaData GetMetaDataForNameAndImageName(string name, string imageName)
        {
            foreach (GuiOperationMetaData md in this._registeredOperations)
            {
                if (md.Name == name && md.ImageName == imageName)
                    return md;
            }
            return null;
        }

        /// <summary>
        /// Gets the meta data for the IGuiOperation with the specified full class name.
        /// </summary>
        /// <param name="fullName">Full name of the class, including namespace information.</param>
        /// <returns>Matching ClassMetaData object.</returns>
        internal GuiOperationMetaData GetMetaDataForFullName(string fullName)
        {
            foreach (GuiOperationMetaData md in this._registeredOperations)
            {
                if (md.OpType.FullName == fullName)
                    return md;
            }
            return null;
        }
        #endregion Query


        #region IEnumerable<ClassMetaData> Members

        public IEnumerator GetEnumerator()
        {
            return this._registeredOperations.GetEnumerator();
        }

        IEnumerator<GuiOperationMetaData> IEnumerable<GuiOperationMetaData>.GetEnumerator()
        {
            return this._registeredOperations.GetEnumerator();
        }
        #endregion IEnumerable<ClassMetaData> Members

        #region IRegistryLoadTransaction Members
        public void BeginLoading()
        {
            // Remembers the list length so Cancel can drop everything registered after this point;
            // the transaction does not nest.
            this._transactionIndex = this._registeredOperations.Count;
        }

        public void Commit()
        {
            this._transactionIndex = -1;
        }

        public void Cancel()
        {
            // Without an open transaction Cancel does nothing.
            if (this._transactionIndex == -1)
                return;
            // Walks backward from the end so RemoveAt does not shift entries still to be visited,
            // and keeps the index in step by removing each type.
            for (int i = this._registeredOperations.Count - 1; i >= this._transactionIndex; --i)
            {
                this._operationIndex.Remove(this._registeredOperations[i].OpType);
                this._registeredOperations.RemoveAt(i);
            }
            this._transactionIndex = -1;
        }
        #endregion

        #region Member Vars
        private List<GuiOperationMetaData> _registeredOperations;
        private Dictionary<Type, int> _operationIndex;
        private int _transactionIndex = -1;
        private GuiOperationContext _uiContext;
        private String guiOpIntf = typeof(IGuiOperation).ToString();
        private String guiOpContainerIntf = typeof(IGuiOperationContainer).ToString();
        private String typedGuiOpIntf = typeof(ITypedGuiOperationProperties).ToString();
        #endregion Member Vars
    }
}
