using System;
using System.Collections.Generic;
using Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// Nodes (tree branches and also leaves which may have children of their own) to build property views of data.
    /// </summary>
    public interface IControlNode
    {
        /// <summary>
        /// Finds all nodes with the specified database path starting at this node.
        /// </summary>
        /// <param name="targetPath">A database entry path.</param>
        IEnumerable<IControlNode> SelectNodesByDbPath(string targetPath);


        ///<summary>
        ///  Like SelectNodesByDbPath, but limits the scan to only those nodes that have the option named Context.
        ///</summary>
        IEnumerable<IControlNode> SelectNodesByDbPathWithinContext(string targetPath);

        /// <summary>
        /// Removes unnecessary nodes from the tree.
        /// </summary>
        void Prune();

        /// <summary>
        /// Finds all nodes with the specified Control path starting at this node.
        /// </summary>
        /// <param name="controlPath">
        /// A Control tree path using the delimiter '.' to denote node hierarchy (e.g. "Project.TabularData").
        /// </param>
        IEnumerable<IControlNode> SelectNodesByControlPath(string controlPath);

        /// <summary>
        /// Replaces this node by its list of child nodes relative to parent.
        /// This method does not compile paths. After the operation is done a recompilation is required.
        /// </summary>
        void ReplaceByChildren();

        /// <summary>
        /// Moves this node to a target node.
        /// This method does not compile paths. After the operation is done a recompilation is required.
        /// </summary>
        void MoveTo(IControlNode target, IControlNode before);

        /// <summary>
        /// Returns null if no child found.
        /// </summary>
        IControlNode SelectFirstChildByLabel(string childLabel);

        /// <summary>
        /// Copies the source node to a target parent.
        /// This method does not compile paths. After the operation is done a recompilation is required.
        /// </summary>
        IControlNode CopyTo(IControlNode targetParent, bool copyChildren);

        /// <summary>
        /// Creates a new child of this node.
        /// </summary>
        /// <returns>The new child node.</returns>
        IControlNode AddChild();

        /// <summary>
        /// Copies only the children, not this node; as with CopyTo, paths must be recompiled
        /// afterwards.
        /// </summary>
        void CopyChildrenTo(IControlNode targetParent);

        /// <summary>
        /// Walks every child whether expanded in the view or not.
        /// </summary>
        IEnumerable<IControlNode> Children
        {
            get; // includes all nodes, expanded or not.
        }

        /// <summary>
        /// Tests a widget type name against the data-spec widget key.
        /// </summary>
        bool DataSpecIsType(string type);

        /// <summary>
        /// This will return the untranslated label.
        /// </summary>
        string UntranslatedLabel { get; }

        /// <summary>
        /// Access level that governs how the node's value may be used in the view.
        /// </summary>
        SpecAccess Access { get; set; }

        string Tooltip { get; set; }

        ControlNodeWidgetType WidgetType { get; set; }

        string InformationalText { get; set; }

        /// <summary>
        /// Null leaves the expansion state unspecified; true or false sets it explicitly.
        /// </summary>
        System.Nullable<bool> Expanded { get; set; }

        /// <summary>
        /// Options are string names; HasOption("Context") is what SelectNodesByDbPathWithinContext
        /// scans for.
        /// </summary>
        void ExcludeOption(string option);

        void IncludeOption(string option);

        bool HasOption(string option);

        bool HasOptions();
  
        void AddCategory(string category);

        /// <summary>
        /// Current value; ValueString is its text form for display.
        /// </summary>
        object Value { get; }
        string ValueString { get; }

        void ExecuteScript(string script);

        /// <summary>
        /// Set the label for display and translation.
        /// </summary>
        void SetUntranslatedLabel(string translationContext, string untranslatedLabel, params object[] arguments);

        /// <summary>
        /// Set the label for an option for display and translation.
        /// </summary>
        void SetUntranslatedOptionLabel(string translationContext, string option, string untranslatedOptionLabel, params object[] arguments);
    }
}
