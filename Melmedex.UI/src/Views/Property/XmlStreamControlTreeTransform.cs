/*
 * Reads an XML specification whose root must be Specification and applies it to a tree of control
 * nodes. The XML is parsed once, at construction, into a mini DOM with no XmlResolver. Transform
 * then handles the top-level elements in document order. A Construct element builds a new root
 * from Control elements; that root replaces the current one, so later elements see it. A Transform
 * element edits the current root in place with Context, Move, Remove, Set and Script. Every
 * command picks its nodes through determineNodeSetForTransformation, from a Path attribute, a
 * Control attribute, or else the context node itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Utilities;
using Melmedex.Utilities.XmlMiniDom;

namespace Melmedex.UI.Views.Property
{
	internal class XmlStreamControlTreeTransform : IControlTreeTransformation
	{
		/// <summary>
		/// Parsed specification root; the same tree is walked again on every call to Transform.
		/// </summary>
		XmlMiniElement document;

		/// <summary>
		/// Passed with each Label and option label so those strings are stored untranslated under
		/// this context.
		/// </summary>
		readonly string translationContext;

		public XmlStreamControlTreeTransform(TextReader reader, string translationContext)
		{
			document = XmlMiniNode.ParseXmlDocument(new XmlTextReader(reader) { XmlResolver = null }, new XmlMiniDomTranslatedMessageFormatter());
			this.translationContext = translationContext;
		}

		public XmlStreamControlTreeTransform(Stream stream, string translationContext)
		{
			document = XmlMiniNode.ParseXmlDocument(new XmlTextReader(stream) { XmlResolver = null }, new XmlMiniDomTranslatedMessageFormatter());
			this.translationContext = translationContext;
		}

		internal XmlStreamControlTreeTransform (string fileName, string translationContext)
		{
			document = XmlMiniNode.ParseXmlFile(fileName, new XmlMiniDomTranslatedMessageFormatter());
			this.translationContext = translationContext;
		}

		public RootControlNode Transform(RootControlNode topControl)
		{
			if (document.Name != "Specification")
				throw new InvalidOperationException(Message.Format("Root element of the transformation format must be 'Specification'.  Found '{0}' {1}",document.Name, document.GetErrorContext() ));

			document.CheckAttributesAreInSet();
			document.CheckElementsAreInSet("Construct", "Transform");

			foreach (XmlMiniElement element in document.Elements)
			{
				if (element.Name == "Construct")
					topControl = executeConstruct(topControl, element);
				else
				{
					element.CheckAttributesAreInSet();
					element.CheckElementsAreInSet("Move", "Remove", "Set", "Context", "Script");
					executeTransform(topControl, element);
				}
			}

			return topControl;
		}

		private RootControlNode executeConstruct(RootControlNode context, XmlMiniElement construct)
		{
			List<Transformer> transformers = new List<Transformer>();
			// The new root is built from the current one; Control elements then add children to
			// it.
			RootControlNode target = new RootControlNode(context);
			construct.CheckAttributesAreInSet("CopyAll");
			XmlMiniAttribute attribute;

			// The attribute must be exactly "true"; any other value, such as "True", does not
			// copy.
			if (construct.Attributes.TryGetValue("CopyAll", out attribute) && "true" == attribute.Value)
				context.CopyChildrenTo(target);

			construct.CheckElementsAreInSet("Control");
			executeControlContainer(context, target, construct, transformers);
			// Edits nested inside Control elements are queued during the build and run only here,
			// once the whole target tree exists. This lets a Move, for example, point at a control
			// declared later in the file.
			foreach (Transformer transform in transformers)
				transform.Execute();

			return target;
		}

		void executeControlContainer(IControlNode sourceParent, IControlNode targetParent, XmlMiniElement container, List<Transformer> transformations)
		{
			// Only Control children are handled here. Option children are applied by
			// executeControlDecoration, and Move, Remove, Set and Context children run later
			// through the queued Transformer.
			foreach (XmlMiniElement element in container.Elements)
			{
				if (element.Name == "Control")
				{
					element.CheckAttributesAreInSet("Control", "Path", "AssertPresent", "Tooltip", "Access", "Label", "CopyChildren", "Expanded", "Widget", "InformationalText", "Categories");
					element.CheckElementsAreInSet("Control", "Move", "Remove", "Set", "Context", "Option");

					IControlNode source;
					IControlNode targetIfCreated;
					if (executeControlNonDecoration(sourceParent, targetParent, element, out source, out targetIfCreated))
					{
						// Queued before the recursive call, so a parent's edits run before those
						// of its nested controls.
						transformations.Add(new Transformer(targetIfCreated, element, this));
						executeControlDecoration(targetIfCreated, element);
						// Nested Control elements resolve Path and Control against the matched
						// source node; for a control made from scratch, that is the parent's
						// source.
						executeControlContainer(source, targetIfCreated, element, transformations);
					}
				}
			}
		}

		private bool executeControlNonDecoration(IControlNode sourceParent, IControlNode targetParent, XmlMiniElement element, out IControlNode source, out IControlNode target)
		{
			source = null;
			target = null;

			//copy label from source?
			bool copyLabel = getWidgetAttributeValue(element) == ControlNodeWidgetType.SimpleText;

			if (copyLabel)
			{
				foreach (XmlMiniElement child in element.Elements)
				{
					if (child.Name == "Control")
					{
						copyLabel = false;
						break;
					}
				}
			}

			copyLabel = element.GetDefaultedBooleanAttributeValue("CopyChildren", copyLabel);

			IDictionary<string, XmlMiniAttribute> attributes = element.Attributes;


			if (attributes.ContainsKey("Control") || attributes.ContainsKey("Path"))
			{
				//user selects a control from which the label and the bindings to the 
				//backing data model object will be copied.
				var sourceList = determineNodeSetForTransformation(sourceParent, element, "");
				try
				{
					if (sourceList.Count == 0)
						return false;

					if (sourceList.Count != 1)
						throw new InvalidOperationException(Message.Format("The 'Control' or 'Path' attributes resolve to more than one input node"));

					source = sourceList[0];

					target = source.CopyTo(targetParent, copyLabel);
				}
				catch (Exception ex)
				{
					element.RethrowExceptionAddingContext(ex);
				}
			}
			else
			{
				//user creates a new control from whole cloth and does not bind it to any
				//backing data model object
				try
				{
					source = sourceParent;
					// Without Path or Control, a fresh child is added to the target and nested
					// elements keep resolving against the parent's source node.
					target = targetParent.AddChild();
					if (copyLabel)
						source.CopyChildrenTo(target);
				}
				catch (Exception ex)
				{
					element.RethrowExceptionAddingContext(ex);
				}
			}

			return true;
		}

		private void executeControlDecoration(IControlNode target, XmlMiniElement element)
		{
			IDictionary<string, XmlMiniAttribute> attributes = element.Attributes;
			XmlMiniAttribute tmp;

			if (attributes.TryGetValue("Label", out tmp))
				target.SetUntranslatedLabel(translationContext, tmp.Value);

			if (attributes.TryGetValue("Tooltip", out tmp))
				target.Tooltip = tmp.Value;

			// This runs on every call. Without a Widget attribute the widget becomes SimpleText,
			// and that includes targets of Set elements.
			target.WidgetType = getWidgetAttributeValue(element);

			if (attributes.TryGetValue("InformationalText", out tmp))
			{
				try
				{
					target.InformationalText = tmp.Value;
				}
				catch (Exception ex)
				{
					throw new InvalidOperationException(Message.Format("Failed to set 'Informational Text'. Error {0}. {1}", element.GetErrorContext(), ex.Message ));
				}
			}
			
			if (attributes.TryGetValue("Access", out tmp))
				target.Access = tmp.GetMappedValue(ControlNodeExtension.StringToSpecAccess);

			if (attributes.TryGetValue("Expanded", out tmp))
				target.Expanded = tmp.GetBooleanValue();

			if (attributes.TryGetValue("Categories", out tmp) && !String.IsNullOrEmpty(tmp.Value))
			{
				// Each comma-separated entry is trimmed before it is added, so "Basic, Advanced"
				// adds "Basic" and "Advanced".
				foreach (string category in tmp.Value.Split(','))
				{
					target.AddCategory(category.Trim());
				}
			}
			foreach (XmlMiniElement child in element.Elements)
			{
				if (child.Name == "Option")
					executeOptionOnTarget(target, child);
			}
		}

		private static ControlNodeWidgetType getWidgetAttributeValue(XmlMiniElement element)
		{
			XmlMiniAttribute tmp;
			// Without a Widget attribute this returns SimpleText. An unparsable value is rethrown
			// with the element's error context.
			if (element.Attributes.TryGetValue("Widget", out tmp))
			{
				try
				{
					return tmp.Value.ConvertStringToWidgetType();
				}
				catch (Exception ex)
				{
					element.RethrowExceptionAddingContext(ex);
				}
			}
			return ControlNodeWidgetType.SimpleText;
		}

		private void executeTransform(IControlNode context, XmlMiniElement transformContainer)
		{
			foreach (XmlMiniElement element in transformContainer.Elements)
			{
				switch (element.Name)
				{
					case "Context":
						element.CheckAttributesAreInSet("Path", "Control", "AssertPresent");
						element.CheckElementsAreInSet("Move", "Remove", "Set", "Context", "Script");
						// Restricts the Path lookup to the current context. A single match becomes
						// the context for the nested commands; no match skips them.
						List<IControlNode> contextNode = determineNodeSetForTransformation(context, element, "", true);
						if (contextNode.Count == 0)
							continue;

						if (contextNode.Count != 1)
							throw new InvalidOperationException(Message.Format("The attributes do not resolve to a single node.  Error {0}", element.GetErrorContext()));

						executeTransform(contextNode[0], element);
						break;

					case "Remove":
						executeRemove(context, element);
						break;

					case "Move":
						executeMove(context, element);
						break;

					case "Set":
						executeSet(context, element);
						break;

					case "Script":
						executeScript(context, element);
						break;
				}
			}
		}

		private void executeScript(IControlNode context, XmlMiniElement element)
		{
			element.CheckAttributesAreInSet("Path", "Control", "AssertPresent");
			element.CheckElementsAreInSet();
			// Without Path or Control, the context node itself runs the script, using the
			// element's text content.
			foreach (var node in determineNodeSetForTransformation(context, element, "", true))
			{
				try
				{
					node.ExecuteScript(element.Content);
				}
				catch (Exception ex)
				{
					element.RethrowExceptionAddingContext(ex);
				}
			}
		}

		private static void executeRemove(IControlNode context, XmlMiniElement element)
		{
			element.CheckAttributesAreInSet("Path", "Control", "AssertPresent", "RemoveChildren");
			element.CheckElementsAreInSet();
			IDictionary<string, XmlMiniAttribute> attributes = element.Attributes;

			var targets = determineNodeSetForTransformation(context, element, "", true);

			foreach (var target in targets)
			{
				// RemoveChildren defaults to true, which selects Prune; false selects
				// ReplaceByChildren.
				bool removeChildren = element.GetDefaultedBooleanAttributeValue("RemoveChildren", true);
				try
				{
					if (removeChildren)
						target.Prune();
					else
						target.ReplaceByChildren();
				}
				catch (Exception ex)
				{
					element.RethrowExceptionAddingContext(ex);
				}
			}
		}

		private static void executeMove(IControlNode context, XmlMiniElement element)
		{
			element.CheckElementsAreInSet();
			element.CheckAttributesAreInSet("Path", "Control", "AssertPresent", "Before", "ToPath", "ToControl");

			IDictionary<string, XmlMiniAttribute> attributes = element.Attributes;
			List<IControlNode> fromPaths = determineNodeSetForTransformation(context, element, "", true);
			//if the from path can't be resolved, exit
			if (fromPaths.Count == 0)
				return;

			bool absolutePathRequired = false;
			XmlMiniAttribute tmp;


			if (element.Attributes.TryGetValue("ToPath", out tmp))
			{
				// The result is passed as pathRestrictedToContext. A relative ToPath is looked up
				// within the context, while an absolute ToPath, or a ToControl, is looked up
				// without that restriction.
				absolutePathRequired = !new DbPath(tmp.Value).IsAbsolutePath;
			}

			// The "To" prefix reads ToPath and ToControl. With neither attribute, the destination
			// is the context node itself.
			var toPaths = determineNodeSetForTransformation(context, element, "To", absolutePathRequired);
			if (toPaths.Count != 1)
				throw new InvalidOperationException(Message.Format("The 'To' attribute does not resolve to a single node. Error {0}", element.GetErrorContext()));
			IControlNode toTarget = toPaths[0];
			try
			{
				IControlNode before;
				if (attributes.TryGetValue("Before", out tmp))
					before = toTarget.SelectFirstChildByLabel(tmp.Value);
				else
					before = null;

				foreach (IControlNode from in fromPaths)
					from.MoveTo(toTarget, before);
			}
			catch (Exception ex)
			{
				element.RethrowExceptionAddingContext(ex);
			}
		}


		private void executeSet(IControlNode context, XmlMiniElement element)
		{
			element.CheckElementsAreInSet("Option");
			element.CheckAttributesAreInSet("Path", "Control", "AssertPresent", "Tooltip", "Label", "Access", "Expanded", "Recursive", "WithSpecClass", "Widget", "InformationalText", "Categories");

			foreach (IControlNode target in determineNodeSetForTransformation(context, element, "", true))
				executeSetOnTarget(target, element);
		}


		private void executeSetOnTarget(IControlNode target, XmlMiniElement element)
		{
			XmlMiniAttribute tmp;

			// Curly braces stand in for angle brackets, because '<' cannot appear unescaped in an
			// XML attribute; "List{Int}" is checked as "List<Int>". Without WithSpecClass every
			// target is decorated.
			if (!element.Attributes.TryGetValue("WithSpecClass", out tmp) || target.DataSpecIsType(tmp.Value.Replace('{', '<').Replace('}', '>')))
				executeControlDecoration(target, element);

			if (element.GetDefaultedBooleanAttributeValue("Recursive", false))
			{
				// Recursion visits every descendant regardless of whether that node matched
				// WithSpecClass, so the filter is tested on each node separately.
				foreach (IControlNode child in target.Children)
					executeSetOnTarget(child, element);
			}
		}

		private static List<IControlNode> determineNodeSetForTransformation(IControlNode context, XmlMiniElement element, string attributePrefix)
		{
			return determineNodeSetForTransformation(context,element,attributePrefix,false);
		}

		private static List<IControlNode> determineNodeSetForTransformation(IControlNode context, XmlMiniElement element, string attributePrefix, bool pathRestrictedToContext)
		{
			IDictionary<string, XmlMiniAttribute> attributes = element.Attributes;
			//we assume that by default the node in question will be the context node
			IEnumerable<IControlNode> nodesToChange = null;

			XmlMiniAttribute attribute = null;
			// The prefix picks the attribute pair: "" reads Path and Control, and "To" reads
			// ToPath and ToControl.
			string pathKey = String.Format("{0}Path", attributePrefix);
			string controlKey = String.Format("{0}Control", attributePrefix);
			if (attributes.ContainsKey(pathKey) && attributes.ContainsKey(controlKey))
				throw new InvalidOperationException(Message.Format("{0} and {1} attributes are both present on element.  Only one attribute can be used to determine the affected control.  Error {2}", pathKey, controlKey, attributes[pathKey].GetErrorContext()));
			try
			{
				if (attributes.TryGetValue(pathKey, out attribute))
				{
					if (pathRestrictedToContext)
						nodesToChange = context.SelectNodesByDbPathWithinContext(attribute.Value);
					else
						nodesToChange = context.SelectNodesByDbPath(attribute.Value);
				}
				else if (attributes.TryGetValue(controlKey, out attribute))
				{
					nodesToChange = context.SelectNodesByControlPath(attribute.Value);
				}
				else
					nodesToChange = new IControlNode[] { context };		
			}
			catch (Exception ex)
			{
				element.RethrowExceptionAddingContext(ex);
			}

			// Turns the lazy selection into a list, so callers can check Count and index into it.
			var nodes = nodesToChange.Capture();


			// AssertPresent is checked only for the main selector, never for the To pair.
			if(attributePrefix=="")
			{
				if (!attributes.ContainsKey(pathKey) && !attributes.ContainsKey(controlKey))
				{
					// AssertPresent without Path or Control is rejected even when its value is
					// false.
					if (attributes.ContainsKey("AssertPresent"))
						throw new InvalidOperationException(Message.Format("Element '{0}' has the 'AssertPresent' attribute but neither the 'Path' attribute nor the 'Control' attribute.  This is invalid.  Error {1}", element.Name, element.GetErrorContext()));
				}
				else
				{
					// A true AssertPresent with no match throws. Otherwise an empty result is
					// returned and each caller decides whether to skip or fail.
					if (element.GetDefaultedBooleanAttributeValue("AssertPresent", false) && nodes.Count == 0)
						throw new InvalidOperationException(Message.Format("Unable to locate node from Path or Control attributes when the 'AssertPresent' attribute is true {0}", attribute.GetErrorContext()));
				}
			}
			return nodes;
		}

		private void executeOptionOnTarget(IControlNode target, XmlMiniElement element)
		{
			element.CheckAttributesAreInSet("Value", "ValueStored", "Exclude");
			element.CheckElementsAreInSet();

			// Every Option element needs a target that has options; a target without them throws
			// before any attribute is checked.
			if (!target.HasOptions())
				throw new InvalidOperationException(Message.Format("Attempting to apply 'Option' element to control node that has no options.  Error:{0}", element.GetErrorContext() ));

			IDictionary<string, XmlMiniAttribute> attributes = element.Attributes;
			XmlMiniAttribute attribute;
			if (attributes.TryGetValue("ValueStored", out attribute))
			{
				XmlMiniAttribute tmp;
				if (attributes.TryGetValue("Value", out tmp))
				{
					// When Value relabels an option, Exclude may be absent or true, but not false.
					if (attributes.TryGetValue("Exclude", out attribute) && attribute.GetBooleanValue() == false)
						throw new InvalidOperationException(Message.Format("Value attribute value '{0}' is invalid when Exclude attribute is false for option element '{1}', Error:{2}", tmp.Value, element.Name, element.GetErrorContext() ));

					if (!target.HasOption(attributes["ValueStored"].Value))
						throw new InvalidOperationException(Message.Format("Value attribute value '{0}' is not present on associated data model object. Error {1}", attributes["ValueStored"].Value, element.GetErrorContext()));

					// ValueStored identifies the option and Value is its new untranslated label.
					// Returning here means a true Exclude beside Value does not exclude the
					// option.
					target.SetUntranslatedOptionLabel(translationContext, attributes["ValueStored"].Value, attributes["Value"].Value);
					return;
				}

				if (attributes.TryGetValue("Exclude", out tmp))
				{
					if (tmp.GetBooleanValue() == true)
					{
						if (!target.HasOption(attributes["ValueStored"].Value))
							throw new InvalidOperationException(Message.Format("Value attribute value '{0}' is not present on associated data model object. Error {1}", attributes["ValueStored"].Value, element.GetErrorContext()));

						target.ExcludeOption(attributes["ValueStored"].Value);
					}
					else
						target.IncludeOption(attributes["ValueStored"].Value);
					// When ValueStored appears with neither Value nor Exclude, the option is left
					// unchanged.
					return;
				}
			}
			else
				throw new InvalidOperationException(Message.Format("Option element '{0}' must have 'ValueStored' attribute. Error: {1}", element.Name, element.GetErrorContext()));
		}

		/// <summary>
		/// A deferred edit: it pairs a constructed node with its Control element, so that element's
		/// Move, Remove, Set, Context and Script children run later, relative to the node in the
		/// new tree.
		/// </summary>
		class Transformer
		{
			IControlNode target;
			XmlMiniElement transformationContainer;
			XmlStreamControlTreeTransform context;

			public Transformer(IControlNode target, XmlMiniElement transformationContainer, XmlStreamControlTreeTransform context)
			{
				this.target = target;
				this.transformationContainer = transformationContainer;
				this.context = context;
			}

			public void Execute()
			{
				context.executeTransform(target, transformationContainer);
			}
		}
	}
}
