using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using System;
using System.Collections.Generic;

namespace Melmedex.UI.Views.Property
{
	/// <summary>Transformation that looks up a transformation from registry and transforms the control tree using the retrieved transformation.</summary>
	/// <remarks>Please be aware that this API is in beta state and may change in future versions.</remarks>
	public class RegisteredControlTreeTransform : IControlTreeTransformation
	{
		private TransformationRegistry registry;
		private TransformationKey key;

		/// <summary>Constructs a RegisteredControlTreeTransform with labelling for generic transformation lookup.</summary>
		/// <param name="registry">Transformation registry to use.</param>
		/// <param name="labelling">Labelling for generic transformation lookup.</param>
		/// <remarks>Instances of this class act as a proxy which delays lookup of the transformation until the Transform method is called. This allows instances of this class to be persisted to the datamodel.</remarks>
		public RegisteredControlTreeTransform(TransformationRegistry registry, Dictionary <string, GlobalEntityType> labelling)
		{
			this.registry = registry;
			// Only the key is kept; the transformation itself is looked up on each Transform call,
			// so an instance stays valid while the registry entry changes.
			this.key = new TransformationKey(labelling);
		}

		/// <summary>Constructs a RegisteredControlTreeTransform with labelling for generic transformation lookup.</summary>
		/// <param name="registry">Transformation registry to use.</param>
		/// <param name="globalEntityTypes">Global entity types to be used as labels to identify a generic transformation.</param>
		/// <remarks>Transformation keys are just name/value pair sets, but often the name is entirely derivable from the type of object being used as the
		/// value, so for simplicity this constructor allows such objects to be used as key values, with the labelling name being derived from the type of item 
		/// (which is to be the value) added.  This is just a convenience constructor.</remarks>
		/// <remarks>Instances of this class act as a proxy which delays lookup of the transformation until the Transform method is called. This allows instances of this class to be persisted to the datamodel.</remarks>
		public RegisteredControlTreeTransform(TransformationRegistry registry, params GlobalEntityType[] globalEntityTypes)
		{
			this.registry = registry;
			// The label names come from the types of the global entity types passed, so callers do
			// not have to supply names.
			this.key = new TransformationKey(globalEntityTypes);
		}

		/// <summary>Constructs a RegisteredControlTreeTransform with a key lookup.</summary>
		public RegisteredControlTreeTransform(TransformationRegistry registry, string containerType, params string[] localEntityTypes)
		{
			this.registry = registry;
			// Keys by container type and local entity types, not by global labelling.
			this.key = new TransformationKey(containerType, localEntityTypes);
		}

		internal RegisteredControlTreeTransform(TransformationRegistry registry, TransformationKey key)
		{
			this.registry = registry;
			this.key = key;
		}

		/// <summary>Constructs a RegisteredControlTreeTransform with labelling for generic transformation lookup using the active transformation registry on UIManager.</summary>
		/// <param name="labelling">Labelling for generic transformation lookup.</param>
		/// <remarks>Do not use this constructor when inside a tool, as it will use the wrong transformation registry.   This is provided largely for debug purposes.</remarks>
		/// <remarks>Instances of this class act as a proxy which delays lookup of the transformation until the Transform method is called. This allows instances of this class to be persisted to the datamodel.</remarks>
		public RegisteredControlTreeTransform(Dictionary <string, GlobalEntityType> labelling)
			: this(UIManager.Instance.TransformationRegistry, labelling)
		{
		}

		/// <summary>Constructs a RegisteredControlTreeTransform with labelling for generic transformation lookup using the active transformation registry on UIManager.</summary>
		/// <param name="globalEntityTypes">Global entity types to be used as labels to identify a generic transformation.</param>
		/// <remarks>Transformation keys are just name/value pair sets, but often the name is entirely derivable from the type of object being used as the
		/// value, so for simplicity this constructor allows such objects to be used as key values, with the labelling name being derived from the type of item 
		/// (which is to be the value) added.  This is just a convenience constructor.</remarks>
		/// <remarks>Do not use this constructor when inside a tool, as it will use the wrong transformation registry.   This is provided largely for debug purposes.</remarks>
		/// <remarks>Instances of this class act as a proxy which delays lookup of the transformation until the Transform method is called. This allows instances of this class to be persisted to the datamodel.</remarks>
		public RegisteredControlTreeTransform(params GlobalEntityType[] globalEntityTypes)
			: this(UIManager.Instance.TransformationRegistry, globalEntityTypes)
		{
		}

		/// <summary>Constructs a RegisteredControlTreeTransform with a key lookup using the active transformation registry on UIManager.</summary>
		/// <remarks>Do not use this constructor when inside a tool, as it will use the wrong transformation registry.   This is provided largely for debug purposes.</remarks>
		public RegisteredControlTreeTransform(string containerType, params string[] localEntityTypes)
			: this(UIManager.Instance.TransformationRegistry, containerType, localEntityTypes)
		{
		}

		/// <summary>
		/// Binds to the registry active on UIManager at construction; a later change of the active
		/// registry does not affect this instance.
		/// </summary>
		internal RegisteredControlTreeTransform(TransformationKey key)
			: this(UIManager.Instance.TransformationRegistry, key)
		{
		}

		/// <summary>Transforms the control tree using transformation retrieved from transformation registry.</summary>
		/// <param name="input">The root control node to transform.</param>
		/// <returns>The root control node of the transformed control tree (the control tree being transformed is not changed).</returns>
		public RootControlNode Transform(RootControlNode input)
		{
			// Looked up on every call, so the result follows whatever is registered under the key
			// at that moment.
			IControlTreeTransformation actual = registry.GetTransformation(key);
			if (actual == null)
			{
				// A missing registration fails the whole transform instead of passing the input
				// through unchanged.
				throw new InvalidOperationException(Message.Format("Unable to find transformation in registry when executing registered control tree transform"));
			}
			// Whether the input tree is left unchanged depends on the registered transformation.
			return actual.Transform(input);
		}
	}
}
