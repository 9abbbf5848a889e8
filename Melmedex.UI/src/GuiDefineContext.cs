namespace Melmedex.UI
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Melmedex.Core;
    using Melmedex.UI.Interfaces;
    using Melmedex.UI.Views;
    using Melmedex.UI.Workspaces;
    using Melmedex.Utilities;
    using Melmedex.Utilities.Sdk;

    [Published]
    public sealed class GuiDefineContext
    {

        #region Fields
        private GuiOperationRegistry _operationRegistry;
        private ViewRegistry _viewRegistry;
        private TreeModelRegistry _treeModelRegistry;
        private TableModelRegistry _tableModelRegistry;
        private ToolboxModelRegistry _toolboxModelRegistry;
        private WorkspaceRegistry _workspaceRegistry;
        #endregion

        /// <summary>
        /// The context only forwards to the registries it is given and keeps no state of its own,
        /// so every registration lands in whichever registries the caller supplied.
        /// </summary>
        internal GuiDefineContext(GuiOperationRegistry operationRegistry, ViewRegistry viewRegistry, TreeModelRegistry treeModelRegistry, TableModelRegistry tableModelRegistry, ToolboxModelRegistry toolboxModelRegistry, WorkspaceRegistry workspaceRegistry)
        {
            _operationRegistry = operationRegistry;
            _viewRegistry = viewRegistry;
            _treeModelRegistry = treeModelRegistry;
            _tableModelRegistry = tableModelRegistry;
            _toolboxModelRegistry = toolboxModelRegistry;
            _workspaceRegistry = workspaceRegistry;
        }

		[Published]
        public void RegisterAllFromExecutingAssembly()
        {
            // GetCallingAssembly resolves to the add-in that called this method, not this UI
            // assembly; wrapping the call in another helper would change which assembly gets
            // scanned.
            Assembly assem = Assembly.GetCallingAssembly();
            RegisterAllFromAssembly(assem);
        }
        /// <summary>
        /// Scans the passed assembly for types that derive from
        /// GuiElement and checks the attributes to determine if
        /// they should be registered.
        /// </summary>
        /// <param name="assembly">The library assembly</param>
		[Published(SupportLevel.Wrapable)]
        public void RegisterAllFromAssembly(Assembly assembly)
        {
            // Each registry scans the same assembly for its own attribute kind, so one add-in can
            // contribute operations, views, models and workspaces in a single call.
            _operationRegistry.RegisterAllFromAssembly(assembly);
            _viewRegistry.RegisterAllFromAssembly(assembly);
            _treeModelRegistry.RegisterAllFromAssembly(assembly);
            _tableModelRegistry.RegisterAllFromAssembly(assembly);
            _toolboxModelRegistry.RegisterAllFromAssembly(assembly);
            _workspaceRegistry.RegisterAllFromAssembly(assembly);


            // Clear statically cached published attributes from the assembly.
            ExportedTypeCache.RemoveAssembly(assembly);
        }

		[Published(SupportLevel.Wrapable)]
        public void RegisterOperation(Type type)
        {
            _operationRegistry.RegisterType(type);
        }
        /// <summary>
        /// Registers a single operation 
        /// </summary>
        /// <param name="innerOperation">This parameter is both the inner operation and the metadata attribute to use for registration.</param>
        /// <param name="metadataAttributes">additional metadata attributes to expect. If you want to register the innerOperation with an attribute, add it to this param.</param>
        public void RegisterOperation(IGuiOperation innerOperation, IEnumerable<Attribute> metadataAttributes)
        {
            _operationRegistry.RegisterOperation(innerOperation, metadataAttributes);
        }
        [Published]
        public void RegisterImageDirectory(string directoryPath)
        {
            _operationRegistry.RegisterImageDirectory(directoryPath);
        }

        public void RegisterView(Type type)
        {
            _viewRegistry.RegisterView(type);
        }

        public void RegisterWorkspace(Type type)
        {
            _workspaceRegistry.RegisterWorkspace(type);
        }

        public void RegisterTreeModel(Type type)
        {
            _treeModelRegistry.RegisterModelMetaData(type);
        }
        [Published(SupportLevel.Wrapable)]
        public void RegisterDataReferenceTreeModel(string mappingName, string[] roottypes, string[] visibletypes)
        {
            _treeModelRegistry.RegisterDataReferenceModelMetaData(mappingName, roottypes, visibletypes);
        }

        /// <summary>
        /// Adds a mapping between data types for the innerdatamap data chooser component.
        /// </summary>
        /// <param name="mappingName">The name of the mapping.</param>
        /// <param name="roottypes">The root object data types which drive the generation of mapping options.</param>
        /// <param name="visibletypes">The types which may be selected by the user.</param>
        public void RegisterDataReferenceTreeModel(string mappingName, Type[] roottypes, Type[] visibletypes)
        {
            // Building legacy data type string array.
            List<string> rootTypeStrings = new List<string>(roottypes.Length);
            // The type name loses a trailing "Entity" so that a type such as FooEntity registers
            // as "Foo", matching the string-based overload; a name without that suffix passes
            // unchanged.
            foreach (Type t in roottypes)
            {
                string name = t.Name;
                if (name.EndsWith("Entity"))
                    name = name.Substring(0, name.Length - "Entity".Length);
                rootTypeStrings.Add(name);
            }

            // Building legacy data type string array.
            List<string> visibleTypeStrings = new List<string>(visibletypes.Length);
            // The same suffix rule applies to the selectable types, so root and visible names stay
            // comparable.
            foreach (Type t in visibletypes)
            {
                string name = t.Name;
                if (name.EndsWith("Entity"))
                    name = name.Substring(0, name.Length - "Entity".Length);
                visibleTypeStrings.Add(name);
            }
            this._treeModelRegistry.RegisterDataReferenceModelMetaData(mappingName, rootTypeStrings, visibleTypeStrings);
        }
        public void RegisterTableModel(Type type)
        {
            _tableModelRegistry.RegisterModelMetaData(type);
        }

        public void RegisterToolboxModel(Type type)
        {
            _toolboxModelRegistry.RegisterModelMetaData(type);
        }

        /// <summary>
        /// Every registry is put into loading mode before add-ins register, so a later Commit or
        /// Cancel covers everything added in between.
        /// </summary>
        internal void BeginAddinLoadingTransaction()
        {
            _operationRegistry.BeginLoading();
            _tableModelRegistry.BeginLoading();
            _toolboxModelRegistry.BeginLoading();
            _treeModelRegistry.BeginLoading();

            _viewRegistry.BeginLoading();
            _workspaceRegistry.BeginLoading();

        }

        /// <summary>
        /// Commit is sent to all six registries in the same order as BeginLoading; a registry left
        /// out would stay in loading mode.
        /// </summary>
        internal void CommitAddinLoadingTransaction()
        {
            _operationRegistry.Commit();
            _tableModelRegistry.Commit();
            _toolboxModelRegistry.Commit();
            _treeModelRegistry.Commit();

            _viewRegistry.Commit();
            _workspaceRegistry.Commit();

        }

        /// <summary>
        /// Cancel discards pending registrations in every registry, so a failed add-in leaves no
        /// partial entries behind.
        /// </summary>
        internal void CancelAddinLoadingTransaction()
        {
            _operationRegistry.Cancel();
            _tableModelRegistry.Cancel();
            _toolboxModelRegistry.Cancel();
            _treeModelRegistry.Cancel();

            _viewRegistry.Cancel();
            _workspaceRegistry.Cancel();

        }

    }
}
