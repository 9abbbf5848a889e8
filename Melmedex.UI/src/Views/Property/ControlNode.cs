using System;

using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Utilities;

namespace Melmedex.UI.Views.Property
{
    /// <summary>
    /// Base of every node in the property-panel control tree. Each node keeps an ordered child
    /// list, a parent link and the root it belongs to, and reads most of its state through its
    /// PropertyRecord.
    /// </summary>
    public abstract class ControlNode: IControlNode
    {
        #region Construction
        private ControlNodeWidgetType _widgetType;
        private ControlNode parent;

        /// <summary>
        /// The parameterless constructor is only valid for the root itself: it casts this to
        /// RootControlNode and throws InvalidCastException for any other subclass.
        /// </summary>
        protected ControlNode()
        {
            rootNode = (RootControlNode) this;
        }

        protected ControlNode(RootControlNode rootNode)
        {
            this.rootNode = rootNode;
        }
        #endregion

        #region Children
        private List<ControlNode> children = new List<ControlNode>();

        /// <summary>
        /// Appends the child, points its parent here and registers it with this node's root. The
        /// child must belong to the same root, because it is registered only there.
        /// </summary>
        internal void AddChild(ControlNode child)
        {
			children.Add(child);
			child.parent = this;
            rootNode.RegisterControlNode(child);
        }
        #endregion

        #region PropertyRecords and similar internal collections
        /// <summary>
        /// Direct access to this node's property records, if it has any - overridden by
        /// groups that do not have a directly attached property record
        /// </summary>
        internal virtual IEnumerable<PropertyRecord> PropertyRecords
        {
			get
			{
                return CorePropertyRecords;
			}
        }

		/// <summary>
		/// Direct access to the internal lists of records for a given node, independent
        /// of whether these nodes are groups or not - different properties that are implemented 
        /// differently
		/// </summary>
        protected IEnumerable<PropertyRecord> CorePropertyRecords
        {
			// Flattens the records of the whole subtree by recursing through each child's
			// PropertyRecords, so groups without a record of their own still expose their
			// descendants' records.
			get
			{
				foreach (ControlNode child in children)
				{
					foreach (var item in child.PropertyRecords)
						yield return item;
				}
			}
		}
        #endregion

        /// <summary>
        /// Access to the parent collection that this node is a member of
        /// </summary>
        internal ControlNode Parent
        {
			get
			{
                return parent; 
            }
        }

        /// <summary>
        /// This is internal to the framework and normally not accessed by tools linked against this library 
        /// Accesses the underlying (legacy) model for the UI component model, throws if the target node is a group
        /// </summary>
        public virtual PropertyRecord PropertyRecord
        {
            get { return null; }
        }

        /// <summary>
        /// Accesses the underlying Group property of the Property Record, if there is one.
        /// Could not use the name Group due to a name conflict with Parent class.
        /// </summary>
        internal string GroupForPropertyRecord
        {
            // Builds the group string for the record from the labels of ancestors below the
            // top-level group, joined with '§'. For a node two levels under group "A" whose parent
            // is labelled "B", the result is "A§B".
            get
            {
                // Top-level groups are the children of the root, and they have no group string of
                // their own.
                if (IsGroup)
                {
                    throw new InvalidOperationException(SystemMessage.Format("Trying to generate a string for the PropertyRecord Group property when this node is going to be a group"));
                }

                // Parent.IsGroup means the parent is a direct child of the root, so the recursion
                // stops there.
                if (Parent.IsGroup)
                {
					return Parent.Label;
                }

                return Parent.GroupForPropertyRecord + "§" + Parent.Label;
            }
        }

        /// <summary>
        /// Accesses the underlying UntranslatedGroup property of the Property Record, if there is one.
        /// </summary>
        internal string UntranslatedGroupForPropertyRecord
        {
            // Same walk as GroupForPropertyRecord, but it uses the untranslated labels.
            get
            {
                if (IsGroup)
                {
                    throw new InvalidOperationException(SystemMessage.Format("Trying to generate a string for the PropertyRecord UntranslatedGroup property when this node is going to be a group"));
                }

                if (Parent.IsGroup)
                {
					return Parent.UntranslatedLabel;
                }

                return Parent.UntranslatedGroupForPropertyRecord + "§" + Parent.UntranslatedLabel;
            }
        }

        #region Query operations
        /// <summary>
        /// Resolves the path from the whole tree, then keeps only matches that are this node or lie
        /// beneath it.
        /// </summary>
        public IEnumerable<IControlNode> SelectNodesByDbPathWithinContext(string target)
		{
            return SelectNodesByDbPath(target).Where(x => (x as ControlNode).isWithinOrEqualTo(this));
		}

        private bool isWithinOrEqualTo(IControlNode other)
        {
            // Walks up the parent chain. The root has no parent, so the walk ends there.
            return other == this || (Parent != null && Parent.isWithinOrEqualTo(other));
        }

        /// <summary>
        /// Resolves a DB path against this node's absolute path and asks the root for every node
        /// bound to it. The result can be empty or hold several nodes.
        /// </summary>
        public IEnumerable<IControlNode> SelectNodesByDbPath(string target)
        {
			DbPath absolutePath = new DbPath(AbsoluteDbPath);
            DbPath targetParsed = new DbPath(target);

            string absoluteTarget;

            // A relative path cannot be resolved when this node sits under the "/" all-entities
            // root, because no single entity is available to extend.
            if (!targetParsed.IsAbsolutePath && absolutePath.IsMultipleEntityRoot)
            {
                throw new InvalidOperationException(Message.Format("Attempting to select properties using a relative path '{0}' in a context where the entity is ambiguous", target));
            }

            if (!targetParsed.IsAbsolutePath)
            {
                absoluteTarget = DbPath.ExtendAbsolutePath(AbsoluteDbPath, target);
            }
            else if (targetParsed.EntityLabel == "" && RootControlNode.ContextContainsMultipleEntities)
            {
                absoluteTarget = DbPath.ExtendAbsolutePath(DbPath.GetLabelledEntityRoot(absolutePath.EntityLabel), targetParsed.CorePath);
            }
            else
            {
                absoluteTarget = target;
            }

            return rootNode.SelectNodesByAbsoluteDbPath(absoluteTarget);
        }

        /// <summary>
        /// Lazily yields nodes matching a '/'-separated path of untranslated labels. A leading '/'
        /// restarts the search from the root. Every child with a matching label is followed, so
        /// duplicate labels give several results.
        /// </summary>
        public IEnumerable<IControlNode> SelectNodesByControlPath(string controlPath)
        {
            if (ControlPathProcessor.IsAbsolutePath(controlPath))
            {
                foreach (IControlNode x in rootNode.SelectNodesByControlPath(ControlPathProcessor.MakePathRelative(controlPath)))
                {
                    yield return x;
                }
                yield break;
            }

            string label;
            string suffix;

            // If nothing is left to parse, the path names this node itself.
            if (ControlPathProcessor.ParsePath(controlPath, out label, out suffix))
            {
                foreach (ControlNode child in children)
                {
                    if (child.UntranslatedLabel == label)
                    {
                        foreach (var x in child.SelectNodesByControlPath(suffix))
                        {
                            yield return x;
                        }
                    }
                }
                yield break;
            }
            else
            {
                yield return this;
                yield break;
            }
        }

        /// <summary>
        /// Returns the first child with a matching untranslated label, or null when none matches.
        /// </summary>
        public IControlNode SelectFirstChildByLabel(string label)
		{
			foreach (ControlNode child in children)
			{
				if(child.UntranslatedLabel == label)
					return child;
			}
			
            return null;
		}
		#endregion

		#region Queries
		/// <summary>
		/// Display value of the backing data for the node.
        /// </summary>
        public object Value
		{
			get { return this.PropertyRecord.PropertyValue; }
		}

		/// <summary>
		/// Formatted display value of the backing data for the node.
		/// </summary>
		public string ValueString
		{
			get { return this.PropertyRecord.DisplayText; }
		}
		#endregion

		/// <summary>
		/// Translated label of the control node - shown on the screen
        /// </summary>
        internal string Label
        {
            get
            {
				return this.PropertyRecord.PropertyLabel;
            }

            set
            {
				this.PropertyRecord.PropertyLabel = value;
            }
        }

        /// <summary>
        /// Untranslated label for the control node
        /// </summary>
        public string UntranslatedLabel
		{
			get
			{
 				// Scripts and control paths match on this value rather than the translated label.
 				return this.PropertyRecord.UntranslatedLabelFromSpec; 
			}
        }

        /// <summary>
        /// Sets the label of the node in an untranslated and translated way - the translated string
        /// is determined by expanding this string in the current context
        /// </summary>
        /// <param name="translationContext">A translation context to use if there is no current context active</param>
        /// <param name="untranslatedLabel">The untranslated label of the node</param>
        /// <param name="arguments">The arguments to apply when formatting the label</param>
		public void SetUntranslatedLabel(string translationContext, string untranslatedLabel, params object[] arguments)
		{
			this.PropertyRecord.UntranslatedLabelFromSpec = untranslatedLabel;
			this.PropertyRecord.PropertyLabel = Message.FormatWithContext(translationContext ?? MissingTranslationContext, untranslatedLabel, arguments);
		}

        internal const string MissingTranslationContext = "**---Missing_Translation_Context---**";

        /// <summary>
        /// To be used only if the translated label needs to be explicitly set whilst the untranslated label is read from the spec
        /// </summary>
        /// <param name="translatedLabel">The translated label</param>
        /// <param name="untranslatedLabel">The untranslated label</param>
        internal void SetLabel(string translatedLabel, string untranslatedLabel)
		{
			this.PropertyRecord.PropertyLabel = translatedLabel;
			this.PropertyRecord.UntranslatedLabelFromSpec = untranslatedLabel;
        }


		/// <summary>
		/// Sets the expanded state for Group boxes.
        /// </summary>
        public bool? Expanded
		{
			get {return this.PropertyRecord.IsPropertyExpandedByDefault; }
			set {this.PropertyRecord.IsPropertyExpandedByDefault = value;}
		}

        /// <summary>
        /// Defines whether the control is read-only or user edittable
        /// </summary>
        public SpecAccess Access
		{
			get
			{
				return this.PropertyRecord.DisplaySpec.Access;
			}

			set
			{
				// Returning early when the value is unchanged avoids cloning the spec needlessly.
				if (value == this.Access)
                {
					// Optimization to short circuit overhead in MakeDisplaySpecCloneOfPropertySpecIfRequired and cloning
					return;
                }

				// If we're setting the access to something unusual, we need to clone
				// the property spec to get it as a display spec, allowing us to 
				// do other manipulations without affecting the backing property spec
				this.PropertyRecord.MakeDisplaySpecCloneOfPropertySpecIfRequired();

				// A small modification to the traditional refresh - the default of the display spec
				// is cleared for readonly specs 
				if (value== SpecAccess.ReadOnly )
				{
					// Read-only specs get their default cleared before the access changes.
					this.PropertyRecord.DisplaySpec.Default = null;
					this.PropertyRecord.DisplaySpec.Access = value;
				}
				else
				{
					// Need to set the spec value first because if the item is already read-only, the 
					// refresh won't work...

					this.PropertyRecord.DisplaySpec.Access = value;			
					this.PropertyRecord.DisplaySpec.Default = this.DefaultValue;
				}

			}
		}

        /// <summary>
        /// Tooltop for the widget
        /// </summary>
        public string Tooltip
        {
            get { return this.PropertyRecord.InformationalTooltip; }
            set { this.PropertyRecord.InformationalTooltip = value; }
        }

        /// <summary>
        /// Leaving InformationalText restores the original spec and display members that the
        /// InformationalText setter had replaced.
        /// </summary>
        public ControlNodeWidgetType WidgetType
        {
            get
            {
                return _widgetType;
            }
            set
            {
                if (_widgetType != value)
                {
                    if (_widgetType == ControlNodeWidgetType.InformationalText)
                    {
                        PropertyRecord.PropertySpec = OriginalPropertySpec;
                        PropertyRecord.SetupDisplayMembers();
                    }

                    // The new type is stored before InformationalText is assigned, because that
                    // setter throws unless the type is already InformationalText.
                    _widgetType = value;

                    switch (_widgetType)
                    {
                        case ControlNodeWidgetType.InformationalText:
                            {
                                InformationalText = "";
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                }
            }
        }

        public string InformationalText
        {
            get
            {
                return PropertyRecord.DisplayText;
            }
            // Replaces the record's spec with a fresh read-only string spec that carries the text
            // and keeps the current tooltip. This is only allowed once the widget type is
            // InformationalText.
            set
            {
                if (WidgetType != ControlNodeWidgetType.InformationalText)
                {
                    throw new InvalidOperationException(Message.Format("Widget attribute must equal to 'InformationalText' if InformationalText attribute is specified"));
                }

                StringSpec spec = new StringSpec();
                spec.Access = SpecAccess.ReadOnly;
                PropertyRecord.PropertySpec = spec;
                PropertyRecord.AssignDisplayMembers(spec, value, Tooltip);
            }
        }

		/// <summary>
		/// A single interpreter is shared by all nodes and created on first use.
		/// </summary>
		static Lazy<PythonInterpreter> scriptingEngine = new Lazy<PythonInterpreter>();

	 	/// <summary>
        /// Executes a small Python script associated with a node.  
        /// * Node is a variable referencing the control node.  
        /// * RootNode is a variable referencing the root of the tree associated with the control node.
        /// In the single user model, the root node associated with the normal property view is the same object
        /// as the control node, but this script is also normally run before the normal view is constructed
		/// </summary>
		/// <param name="script"></param>
		public void ExecuteScript(string script)
		{
			PythonInterpreter scriptEngine = scriptingEngine.Value;

			scriptEngine.SetVariable("Node", new ControlNodeWrapperForScripting(this));
			scriptEngine.SetVariable("RootNode", new ControlNodeWrapperForScripting(RootControlNode));

			scriptEngine.Execute(script);
        }

        /// <summary>
        /// Removes the associated control node from the tree
        /// </summary>
        public virtual void Prune()
        {
            Parent.children.Remove(this);
            pruneFromRegister();
        }
		
		/// <summary>
		/// Prunes a control node from the node register, based in a
		/// recursive call from the parent node
		/// </summary>
		private void pruneFromRegister()
        {
            // The children stay attached to the pruned node. Only their registration is removed.
            rootNode.UnregisterControlNode(this);
            foreach (ControlNode child in children)
            {
                child.pruneFromRegister();
            }
        }

  		/// <summary>
		/// - Replac target by children and get rid of target node.  Called for the PropertyRecord
        /// target of Models or EmbeddedModels , which are invariably dropped outside the
        /// single user model - this removes (e.g.) the Acoustics node.
        ///
        /// Also may be used to remove unnecessary tree layers, to help make a tree
        /// more directly reflect the access relationships in the more readily understood
        /// DB structure, and to reduce the number of layout elements in the views,
        /// making the layout organization a bit easier. A good simple example is the
        /// surface refinement, where major node is 'Surface Refinement', while
        ///  2nd is 'Refinement Surfaces', which contains a list of records, each representing
        /// a face zone.
        /// </summary>
        public void ReplaceByChildren()
        {
            int i = Parent.children.IndexOf(this);

            foreach (ControlNode child in children)
            {
				Parent.children.Insert(i, child);
				child.parent = Parent;
				i++;
            }

			Parent.children.Remove(this);
            rootNode.UnregisterControlNode(this);
        }

        /// <summary>
		/// Move target node under this node , before the beforeNode node, which is normally
        /// a child of the target node . If before is null then the target node is
        /// appended to the list of children of target.
        /// </summary>
        /// <param name="target">The target control node</param>
        /// <param name="before">The control node to move before</param>
        public void MoveTo(IControlNode target, IControlNode before)
        {
			ControlNode targetNode = (ControlNode)target;
			ControlNode ancestor = targetNode;

			// Check that there is no circularity
			while (this != ancestor && this.RootControlNode != ancestor)
			{
				ancestor = ancestor.Parent;
			}

			if (this == ancestor)
				throw new InvalidOperationException(Message.Format("Attempting to move node to node or descendant of node"));

			if (before != null && (before == this || !targetNode.children.Contains((ControlNode)before)))
				throw new InvalidOperationException(Message.Format("Attempting to move node before a node that is not a child of the target"));

			Parent.children.Remove(this);

			if (before == null)
                targetNode.children.Add(this);
            else
				targetNode.children.Insert(targetNode.children.IndexOf((ControlNode)before), this);

			parent = targetNode;
        }

        /// <summary>
        /// Links the record to its parent's record, or to none for a top-level group, and copies
        /// the group strings. The node must not itself be a group.
        /// </summary>
        protected void SynchronisePropertyRecord(PropertyRecord record)
        {
            if(Parent.IsGroup)
				record.Parent = null;
            else
                record.Parent = Parent.PropertyRecord;

            record.Group = GroupForPropertyRecord;
            record.UntranslatedGroup = UntranslatedGroupForPropertyRecord;
        }

        /// <summary>
        /// True only for direct children of the root.
        /// </summary>
        protected bool IsGroup
        {
            get { return Parent == RootControlNode; }
        }

        protected RootControlNode RootControlNode
        {
            get { return rootNode; }
        }

        private RootControlNode rootNode;

    	/// <summary>
		/// Copy the children of this node to the target node, including their subtrees.  
        /// </summary>
        /// <param name="targetParent"></param>
        public void CopyChildrenTo(IControlNode targetParent)
        {
			foreach (ControlNode child in children)
			{
				child.CopyTo(targetParent);
			}
		}

		/// <summary>
		/// Copy node after this node, where the method context can specify copying of subtrees .  
        /// </summary>
        /// <param name="iTargetParent"></param>
        public IControlNode CopyTo(IControlNode iTargetParent, bool copyChildren)
		{
			ControlNode targetParent = (ControlNode)iTargetParent;
			if (targetParent.RootControlNode == this.RootControlNode)
				throw new InvalidOperationException("can only copy to node in different tree");

            ControlNode newNode = MakeCopy(targetParent.RootControlNode);
            newNode.SetLabel(this.Label, this.UntranslatedLabel);
            newNode.Access = this.Access;
            newNode.Tooltip = this.Tooltip;

            targetParent.AddChild(newNode);

            if (copyChildren)
            {
                this.CopyChildrenTo(newNode);
            }

            return newNode;
        }

        protected abstract ControlNode MakeCopy(RootControlNode newTargetRoot);

        protected abstract Melmedex.Core.DataSpecs.DataSpec OriginalPropertySpec { get; }

        

        #region Queries
        internal abstract string AbsoluteDbPath
        {
            get;
        }

        public IEnumerable<IControlNode> Children
		{
			get
			{
				foreach (ControlNode n in children)
					yield return n;
			}
		}

		/// <summary>
		/// For scripting, there is a need to determine what kind of object
		/// this is, so that the correct widget type can be determined
		/// </summary>
		/// <param name="expectedTypeFullName"></param>
		/// <returns></returns>
		public bool DataSpecIsType(string expectedTypeFullName)
		{
			if (IsGroup)
			{
				return false;
			}

			PropertyRecord pr = this.PropertyRecord;
			if (pr == null)
			{
				return false;
			}
			Melmedex.Core.DataSpecs.DataSpec propSpec = OriginalPropertySpec;
			if (propSpec == null)
			{
				return false;
			}

			expectedTypeFullName = expectedTypeFullName.Replace(" ", "");

            Type spectype = propSpec.GetType();
            while (spectype != typeof(object))
			{
				// Check for the .NET class name to match the string
				if (spectype.FullName == expectedTypeFullName)
				{
					return true;
				}

				// For generic types, FullName returns a .NET specific string, that doesn't
				// use the usual python syntax - so also compare against the generic type
				// name without its arguments
				if (spectype.IsGenericType)
				{
                    if (getGenericTypeFullNameWithoutArguments(spectype) == expectedTypeFullName)
					    return true;

				    // Also apply the toString algorithm in case scripts are defined in terms
				    // of this, rather than the class name
				    if (buildTypeString(spectype)== expectedTypeFullName)
					    return true;
				}
                spectype = spectype.BaseType;
			}

			return false;
		}

		private static string getGenericTypeFullNameWithoutArguments(Type type)
		{
	        // Strips the generic arity suffix. "System.Collections.Generic.List`1" becomes
	        // "System.Collections.Generic.List".
	        return type.GetGenericTypeDefinition().FullName.Split(new char[] { '`' })[0];
		}

		/// <summary>
		/// Rebuild the expected string from the python language view towards generic classes
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private static string buildTypeString(Type type)
		{
            if (type.IsGenericType)
            {
                Type[] genericArgs = type.GetGenericArguments();
                string[] innerTypeStrings = new string[genericArgs.Length];

                uint i = 0;
                foreach (Type innerType in genericArgs)
                {
                    innerTypeStrings[i++] = buildTypeString(innerType).Replace("+", ".");
                }

                return string.Format("{0}<{1}>", getGenericTypeFullNameWithoutArguments(type), string.Join(",", innerTypeStrings));
            }
            else
            {
                return type.FullName;
            }
        }

        /// <summary>
        /// Attempt to find suitable default value to be used to refresh the spec after changing access.
        /// Generally, not required - caller can set this.
        /// </summary>
        protected virtual object DefaultValue
		{
			get
			{
				return null;
			}
		}
    	#endregion

		#region Scripting API
		/// <summary>
		/// Add a child group to an existing node in the tree
		/// </summary>
		/// <returns></returns>
		public IControlNode AddChild()
		{
			GroupControlNode newGroup = new GroupControlNode(RootControlNode, AbsoluteDbPath);
			this.AddChild(newGroup);

			return newGroup;
		}

		/// <summary>
		/// Add a category as a visual aid in organizing option lists
		/// </summary>
		/// <param name="category"></param>
		public void AddCategory(string category)
        {
            PropertyRecord.AddCategory(category);
		}

		/// <summary>
		/// Only property nodes have options (PropertyControlNode overrides these); other nodes have none.
		/// </summary>
		public virtual void ExcludeOption(string option) { }

		public virtual void IncludeOption(string option) { }

		public virtual bool HasOption(string option) { return false; }

		public virtual bool HasOptions() { return false; }

		public virtual void SetUntranslatedOptionLabel(string translationContext, string option, string untranslatedOptionLabel, params object[] arguments) { }

        /// <summary>
        /// Build a string containing data about the control model
        /// Useful for debugging purposes
        /// </summary>
        /// <returns></returns>
        internal string GetDebugDump()
        {
            string output = "";
            output += GetControlNodeTextDump(string.Empty);
            return output;
        }

		/// <summary>
		/// Build a string containing data about the control model at 
		/// the node and it's children
		/// </summary>
		/// <returns></returns>
		private string GetControlNodeTextDump(string indent)
		{
            string output = "";

            if (this.PropertyRecord != null)
            {
                PropertyRecord p = this.PropertyRecord;
                output = SystemMessage.Format("{0}Property Name: '{1}', Untranslated Property Label: '{5}', Translated Property " +
                                              "Label: '{2}', Property Spec Type: '{3}', Value String: '{4}', IsPropertyExpandedByDefault: {6}.\n", indent, 
                                              p.PropertyName, p.PropertyLabel, p.PropertySpec.TypeString, p.DisplayText, 
                                              p.UntranslatedLabelFromSpec, (p.IsPropertyExpandedByDefault != null) ? p.IsPropertyExpandedByDefault.Value.ToString() : "NULL");

                var optionSpec = p.PropertySpec as IOptionSpecProperties;

                if (optionSpec != null)
                {
                    output += SystemMessage.Format("{0}--> Options: {1}  Option Labels: {2}. \n", indent, String.Join(",", optionSpec.Options),
                                                   String.Join(",", optionSpec.OptionLabels));
                }

                if (!(this is RootControlNode))
                {
                    output += GetDebugWarnings(indent);
                }
            }

            if (!(this is RootControlNode))
            {
                indent += "\t";
            }

            foreach (ControlNode child in children)
            {
                output += SystemMessage.Format("{0}", child.GetControlNodeTextDump(indent));
            }
			return output;
		}

        /// <summary>
        /// Returns a string containing debug warnings about controls, such as missing labels or no description.
        /// </summary>
        /// <param name="indent">
        /// parameter to be used for visual indenting effect
        /// </param>
        private string GetDebugWarnings(string indent)
        {
            string output = "";

            PropertyRecord p = this.PropertyRecord;
            if (p != null)
            {
                if (this is GroupControlNode && children.Count == 0)
                {
                    output += SystemMessage.Format("{0}**Warning: Group Control '{1}' has no children and will not appear in the UI.\n",
                                                   indent, p.PropertyLabel);
                }

                if (string.IsNullOrEmpty(p.PropertyLabel))
                {
                    output += SystemMessage.Format("{0}**Warning: No label is specified for control '{1}'.\n", indent, p.PropertyName);
                }

                if (!string.IsNullOrEmpty(p.PropertySpec.Label) && !p.PropertySpec.IsPropertyTranslated("Label"))
                {
                    output += SystemMessage.Format("{0}**Warning: Control '{1}' label is not translated,\n", indent, this.PropertyRecord.PropertyLabel);
                }

                // More than one node bound to the same DB path gives a duplicate binding warning.
                if (!(this is GroupControlNode) && (new[] { new List<IControlNode>(SelectNodesByDbPath(AbsoluteDbPath)).Count }).Any(c => c > 1) )
                {
                    output += SystemMessage.Format("{0}**Warning: Control '{1}' associated with data item '{2}' is also associated with other control.\n", indent,
                                                   p.PropertyLabel, AbsoluteDbPath);
                }

                // Siblings are found through Parent, so this method must never be reached for the
                // root.
                foreach (ControlNode child in Parent.children)
                {
                    if ((AbsoluteDbPath != child.AbsoluteDbPath) && child.PropertyRecord != null &&
                        (p.PropertyLabel == child.PropertyRecord.PropertyLabel))
                    {
                        output += SystemMessage.Format("{0}**Warning: Control '{1}' has same label as control '{2}' at the same level.\n",
                                                       indent, p.PropertyName, child.PropertyRecord.PropertyName);
                    }
                }


                if (children.Count == 0 && p.PropertyName == "__Not_Related_To_Any_Property__" && !IsInformational)
                {
                    output +=SystemMessage.Format("{0}**Warning: Control '{1}' is not associated with any data item and is not informational.\n", indent, p.PropertyLabel);
                }
            }

            return output;
        }

        private bool IsInformational
        {
            get
            {
                return (WidgetType == ControlNodeWidgetType.InformationalText) || 
					(WidgetType == ControlNodeWidgetType.InformationalImage);
            }
        }

		#endregion
	}

    #region Extension and helper methods
    public static class ControlNodeExtension
    {
        public static IControlNode CopyTo(this IControlNode source, IControlNode targetParent)
        {
            return source.CopyTo(targetParent, true);
        }

        public static ControlNodeWidgetType ConvertStringToWidgetType(this string value)
        {
            try
            {
                // Enum.Parse is case-sensitive here, and any failure is reported as
                // InvalidOperationException.
                return (ControlNodeWidgetType) System.Enum.Parse(typeof(ControlNodeWidgetType), value);
            }
            catch
            {
                throw new InvalidOperationException(Message.Format("'{0}' is not a valid widget type", value));
            }
        }

        public static Dictionary<string, SpecAccess> StringToSpecAccess { get { return _stringToSpecAccess.Value; } }
        /// <summary>
        /// Only these two names are accepted. Any other key throws KeyNotFoundException from the
        /// Access setter.
        /// </summary>
        public static Lazy<Dictionary<string, SpecAccess>> _stringToSpecAccess = new Lazy<Dictionary<string, SpecAccess>>(() =>
        {
            return new Dictionary<string, SpecAccess>()
            {
				{"UserWritable", SpecAccess.UserWritable},
                {"ReadOnly", SpecAccess.ReadOnly}
            };
        });

    }
    #endregion

    #region Scripting facings
    /// <summary>
	/// Wrapper to add appropriate return types and filtering of obsolete methods
	/// </summary>
	public class ControlNodeWrapperForScripting
	{
		public ControlNodeWrapperForScripting(IControlNode node)
		{
			_node = node;
		}

		/// <summary>
		/// Behave as a proxy
		/// </summary>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Equals is overridden without GetHashCode, so wrappers used as hash keys for the same
			// node do not match.
			ControlNodeWrapperForScripting x = obj as ControlNodeWrapperForScripting;
			if (x == null)
            {
                return false;
            }

            return _node == x._node;
		}

		#region Labels
		public string UntranslatedLabel
		{
			get
			{
				return _node.UntranslatedLabel;
			}
		}

		public void SetUntranslatedLabel(string translationContext, string untranslatedLabel, params object[] arguments)
		{
			_node.SetUntranslatedLabel(translationContext, untranslatedLabel, arguments);
		}
		#endregion

		#region Queries
		public System.Collections.ObjectModel.ReadOnlyCollection<ControlNodeWrapperForScripting> SelectNodesByDbPath(string dbPath)
		{
			return  ToListOfWrappedNodes(_node.SelectNodesByDbPath(dbPath));
		}

        public System.Collections.ObjectModel.ReadOnlyCollection<ControlNodeWrapperForScripting> SelectNodesByDbPathWithinContext(string dbPath)
		{
			return ToListOfWrappedNodes(_node.SelectNodesByDbPathWithinContext(dbPath));
		}

        public System.Collections.ObjectModel.ReadOnlyCollection<ControlNodeWrapperForScripting> SelectNodesByControlPath(string path)
        {
            return ToListOfWrappedNodes(_node.SelectNodesByControlPath(path));
        }

      	public ControlNodeWrapperForScripting SelectFirstChildByLabel(string label)
		{
			// A missing child still gives a wrapper, one that holds null.
			return new ControlNodeWrapperForScripting(_node.SelectFirstChildByLabel(label));
		}

		private static System.Collections.ObjectModel.ReadOnlyCollection<ControlNodeWrapperForScripting> ToListOfWrappedNodes(IEnumerable<IControlNode> nodes)
		{
            var wrappedNodes = nodes.Select(x => new ControlNodeWrapperForScripting(x)).ToList();
            return new System.Collections.ObjectModel.ReadOnlyCollection<ControlNodeWrapperForScripting>(wrappedNodes);
		}

		public System.Collections.ObjectModel.ReadOnlyCollection<ControlNodeWrapperForScripting> Children
		{
			get
			{
				return ToListOfWrappedNodes(_node.Children);
			}
		}

		public bool DataSpecIsType(string type)
		{
			return _node.DataSpecIsType(type);
		}

        public bool HasOptions()
        {
            return _node.HasOptions();
        }

        public bool HasOption(string option)
		{
			return _node.HasOption(option);
		}

		public object Value
		{
			get
			{
				return _node.Value;
			}
		}

		public string ValueString
		{
			get
			{
				return _node.ValueString;
			}
		}

		#endregion

		#region Alterations
		/// <summary>
		/// Allow script to manage structure of the control tree
		/// </summary>
        public void Prune()
        {
            _node.Prune();
        }

        public void ReplaceByChildren()
        {
            _node.ReplaceByChildren();
        }

        public void MoveTo(ControlNodeWrapperForScripting target, ControlNodeWrapperForScripting before)
        {
			_node.MoveTo(target._node, 	before == null ? null: before._node);
		}

		public ControlNodeWrapperForScripting AddChild()
		{
			return new ControlNodeWrapperForScripting(_node.AddChild());
        }

        /// <summary>
		/// Add a category to the current node to group options
		/// </summary>
		public void AddCategory(string category)
		{
			_node.AddCategory(category);
		}

        /// <summary>
        /// Exclude an option from a list of options for a node
        /// </summary>
        public void ExcludeOption(string option)
		{
			_node.ExcludeOption(option);
		}

		/// <summary>
		/// Include an option in a list of options for a node
		/// </summary>
        public void IncludeOption(string option)
        {
			_node.IncludeOption(option);
        }

        /// <summary>
		/// Sets the untranslated label of an options present in the current node 
        /// </summary>
        public void SetUntranslatedOptionLabel(string translationContext, string option, string untranslatedOptionLabel, 
                                               params object[] arguments)
		{
			_node.SetUntranslatedOptionLabel(translationContext, option, untranslatedOptionLabel, arguments);
		}

		#region Special Properties
		public string WidgetType
		{
            get { return _node.WidgetType.ToString(); }
            set
            {
                _node.WidgetType = ControlNodeExtension.ConvertStringToWidgetType(value);
            }
		}

        public string InformationalText
        {
            get
            {
                return _node.InformationalText;
            }
            set
            {
                _node.InformationalText = value;
            }
        }

        public string Access
		{
            get { return _node.Access.ToString(); }
            set { _node.Access = ControlNodeExtension.StringToSpecAccess[value]; }
		}

		public string Tooltip
		{
			get
			{
				return _node.Tooltip;
			}
			
			set
			{
				_node.Tooltip = value;
			}
		}

		public bool? Expanded
		{
			get
			{
				return _node.Expanded;
			}
			set
			{
				_node.Expanded = value;
			}
		}
		#endregion

		#endregion

		#region Members
		/// <summary>
		/// Point back to native node
		/// </summary>
		IControlNode _node;
            #endregion
    }
    #endregion
}
