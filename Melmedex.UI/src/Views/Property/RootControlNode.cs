using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Utilities;
using Melmedex.Utilities.Collections;
using System;
using System.Collections.Generic;
using DataSpecs = Melmedex.Core.DataSpecs;

namespace Melmedex.UI.Views.Property
{
	/// <summary>
	/// "Root" control node for a tree of control nodes that represent property records.
	/// </summary>
	/// <remarks>
	/// <para>The root always exists, whether there are any associated properties or not.  The root is in every transformed tree created by transformation plugins</para>
	/// <para>The root holds all of the context about the database; the sort of thing that this class provides is path resolution.  Databse paths are always absolute paths starting at the root.</para>
	/// </remarks>
	public class RootControlNode : ControlNode
	{
		#region Constructor

		/// <summary>
		/// Shares the sandbox and both label maps with otherRoot by reference. Nothing is added or
		/// registered here, and the path registry starts empty.
		/// </summary>
		public RootControlNode(RootControlNode otherRoot)
		{
			sandbox = otherRoot.sandbox;
			entityLabelToEntity = otherRoot.entityLabelToEntity;
			entityToEntityLabel = otherRoot.entityToEntityLabel;
		}

		/// <summary>
		/// Constructor builds a root node from a sequence of porperty records
		/// </summary>
		internal RootControlNode(StateSandbox sandbox, IEnumerable<PropertyRecord> records)
			:
			this(sandbox, records, new Dictionary<string, DataReference>())
		{
		}

		/// <summary>
		/// Constructor builds a root node from a sequence of porperty records
		/// </summary>
		internal RootControlNode(StateSandbox sandbox, IEnumerable<PropertyRecord> records, Dictionary<string, DataReference> incompleteLabelling)
		{
			this.sandbox = sandbox;

			// Labels must be complete before any node is built or registered, because path
			// resolution reads both maps. Throws if the labelling cannot be completed.
			buildEntityLabelMappings(records, incompleteLabelling);

			// Stack of ancestor controls for the current group, innermost at index 0. Records are
			// expected in depth-first order with each record after its parent, and each group's
			// records contiguous.
			List<PropertyControlNode> parentNodes = new List<PropertyControlNode>();
			PropertyRecord lastPropertyRecord = null;
			PropertyControlNode lastControl = null;
			string lastGroup = null;
			GroupControlNode lastGroupControlNode = null;
			foreach (PropertyRecord record in records)
			{
				// Pseudo records, children of option or enum properties, get no node of their own.
				// They are handed to the control built last, so a pseudo record must follow its
				// parent or an earlier pseudo sibling. lastPropertyRecord is left unchanged.
				if (propertyRecordIsPsuedo(record))
				{
					lastControl.AddPsuedoChild(record);
				}
				else
				{
					// The group name is the text before the first '§': "Layout§2" gives "Layout",
					// and a name without '§' is kept whole. Both names are cut the same way.
					string untranslatedGroupName = record.UntranslatedGroup.Split("§".ToCharArray())[0];
					string groupName = record.Group.Split("§".ToCharArray())[0];

					// Groups are compared by translated name against the previous record only, so
					// a group whose records are not contiguous gets a second group node with the
					// same label.
					if (lastGroup != groupName)
					{
						if (lastGroup != null)
						{
							// Ancestors from the previous group must not parent nodes in the new
							// one.
							while (parentNodes.Count != 0)
							{
								parentNodes.Remove(parentNodes[0]);
							}
						}
						lastGroup = groupName;
						// Reset so that the group's first record, if top-level, matches the null
						// parent below and pushes nothing.
						lastPropertyRecord = null;
						lastGroupControlNode = new GroupControlNode(this);
						lastGroupControlNode.SetLabel(groupName, untranslatedGroupName);
						AddChild(lastGroupControlNode);
					}

					// The previous record is this record's parent, so its control becomes the
					// innermost ancestor.
					if (lastPropertyRecord == record.Parent)
					{
						if (record.Parent != null)
							parentNodes.Insert(0, lastControl);
					}
					else
					{
						// Otherwise pop back to the parent's control. With stack [C, B, A] (C
						// innermost) and parent A, FindIndex gives 2, so C and B are popped,
						// leaving [A]. A top-level record pops everything. A parent not on the
						// stack gives -1, treated as 0, so nothing is popped and the record joins
						// the current innermost ancestor.
						int? restore;
						if (record.Parent == null)
						{
							restore = parentNodes.Count;
						}
						else
						{
							restore = parentNodes.FindIndex((z) => (z.PropertyRecord == record.Parent));
							if (restore == -1)
								restore = 0;
						}

						while (restore != 0)
						{
							parentNodes.Remove(parentNodes[0]);
							restore--;
						}
					}
					ControlNode parent;
					// With no ancestor left, the record goes directly under the group node.
					if (parentNodes.Count == 0)
					{
						parent = lastGroupControlNode;
					}
					else
					{
						parent = parentNodes[0];
					}
					lastControl = new PropertyControlNode(this, record);
					parent.AddChild(lastControl);
					lastPropertyRecord = record;
				}
			}

			// The root registers itself last, once the label maps exist, since normalising its
			// path reads them.
			RegisterControlNode(this);
		}


		/// <summary>
		/// Walks the base classes, comparing open generic definitions, so it matches
		/// EnumSpec&lt;T&gt; for any T and any class derived from one. Interfaces are not examined.
		/// toCheck comes from GetType(), so its chain always reaches object and ends the loop.
		/// </summary>
		private static bool isSubclassOfRawGeneric(Type generic, Type toCheck)
		{
			while (toCheck != typeof(object))
			{
				var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
				if (generic == cur)
				{
					return true;
				}
				toCheck = toCheck.BaseType;
			}
			return false;
		}


		/// <summary>
		/// A record is pseudo when its parent's spec is an option spec or any EnumSpec&lt;&gt;.
		/// Top-level records never are.
		/// </summary>
		private static bool propertyRecordIsPsuedo(PropertyRecord record)
		{
			PropertyRecord parent = record.Parent;
			if (parent == null)
				return false;

			var parentSpec = parent.PropertySpec;
			if (parentSpec is DataSpecs.IOptionSpecProperties)
				return true;
			return isSubclassOfRawGeneric(typeof(DataSpecs.EnumSpec<>), parentSpec.GetType());
		}


		private void buildEntityLabelMappings(IEnumerable<PropertyRecord> records, Dictionary<string, DataReference> incompleteLabelling)
		{
			string errorMessage;
			Set<DataReference> errorEntities;

			// CompleteLabelling signals failure by returning null along with a message. That
			// becomes an exception here, so construction fails.
			entityLabelToEntity = TransformationRegistry.CompleteLabelling(incompleteLabelling, records, out errorMessage, out errorEntities);

			if (entityLabelToEntity == null)
			{
				throw new InvalidOperationException(errorMessage);
			}

			// This builds the inverse map. Add throws if two labels name the same entity, so the
			// completed labelling must be one-to-one.
			entityToEntityLabel = new Dictionary<DataReference, string>();
			foreach (KeyValuePair<string, DataReference> kvp in entityLabelToEntity)
			{
				entityToEntityLabel.Add(kvp.Value, kvp.Key);
			}
		}
		#endregion


		/// <summary>
		/// This function is not supported - calling it will have no effect except throw an exception
		/// </summary>
		public override void Prune()
		{
			throw new InvalidOperationException(Message.Format("transformation is attempting to delete the root node of the UI representation tree.  This is not possible"));
		}


		#region Resolve Database Path

		/// <summary>
		/// Returns the absolute path by which this record can be addressed by paths.
		/// </summary>
		/// <param name="propertyRecord">The context for which you want an absolute path</param>
		/// <returns>The absolute path</returns>
		internal string GetAbsoluteDbPath(PropertyRecord propertyRecord)
		{
			string crossDbPath;
			// With several entities, the path starts at the root for the record's entity label,
			// and the lookup throws if that entity has no label. With one entity or none, every
			// path shares the single-entity root.
			if (ContextContainsMultipleEntities)
			{
				string containingEntityLabel = entityToEntityLabel[propertyRecord.Entity];
				crossDbPath = DbPath.GetLabelledEntityRoot(containingEntityLabel);
			}
			else
			{
				crossDbPath = DbPath.SingleEntityRoot;
			}

			return crossDbPath + propertyRecord.FullPropertyName;
		}


		/// <summary>
		/// Get nodes by context free db path
		/// </summary>
		/// <param name="absolutePath">The client context free db path to retrieve nodes by</param>
		/// <returns>Control nodes in curr edit context</returns>
		/// <remarks>
		/// Throws InvalidOperationException when absolutePath is not a valid absolute client context free db path
		/// </remarks>
		internal IEnumerable<IControlNode> SelectNodesByAbsoluteDbPath(string absolutePath)
		{
			string normalisedPath;
			Set<ControlNode> result;
			// This is an iterator. Normalisation, and any exception it throws for a relative path
			// or an unknown label, runs only when the result is enumerated. An unknown property or
			// a path with no registered nodes yields nothing.
			if (normaliseAbsoluteDbPath(absolutePath, out normalisedPath) && absoluteDbPathToControlNodes.TryGetValue(normalisedPath, out result))
			{
				foreach (IControlNode controlNode in result)
				{
					yield return controlNode;
				}
			}
		}


		/// <summary>
		/// tests the given path to determine whether it is an absolute path that can resolve to an property/entity/bit of data in the chenge list.
		/// </summary>
		/// <param name="absolute">The absolute path</param>
		/// <param name="normalisedPath">out parameter giving the normalised version of the path</param>
		/// <returns>true if this is possible, false if not</returns>
		/// <remarks>
		/// If the path is valid then it is stored into the out parameter in normalised form
		/// </remarks>
		private bool normaliseAbsoluteDbPath(string absolute, out string normalisedPath)
		{
			normalisedPath = "";

			DataReference entity;
			DbPath path = new DbPath(absolute);

			// Relative paths throw rather than return false.
			if (!path.IsAbsolutePath)
			{
				throw new InvalidOperationException(SystemMessage.Format("Relative path passed to RootControlNode.normaliseAbsoluteDbPath"));
			}

			// The multiple-entity root normalises to itself, whatever the number of entities.
			if (path.IsMultipleEntityRoot)
			{
				normalisedPath = DbPath.MultipleEntityRoot;
				return true;
			}

			if (path.EntityLabel == "")
			{
				/* If there is no entity label, then either there are no entities
				 * or the path refers to the only entity in the context.
				 */
				if ((entityLabelToEntity.Count == 0) && (path.CorePath == ""))
				{
					normalisedPath = DbPath.SingleEntityRoot;
					return true;
				}
				else if (ContextContainsMultipleEntities)
				{
					throw new InvalidOperationException(Message.Format("Unable to process Db Path {0} containing empty entity label when editing context has more than one entity", path));
				}
				// Here the context has at most one entity, and an unlabelled path addresses it.
				entity = entityLabelToEntity.Values.First();
			}
			else if (!entityLabelToEntity.TryGetValue(path.EntityLabel, out entity))
			{
				throw new InvalidOperationException(Message.Format("Db Path '{0}' contains entity label '{1}' which is not one of the avaliable entity labels.  In the context being edited the following labels are valid: '{2}'", absolute, path.EntityLabel, string.Join("', '", entityLabelToEntity.Keys.GetArray())));
			}

			// With one entity the label is dropped, so a labelled and an unlabelled path to the
			// same property share one key. With several entities the label is kept.
			if (ContextContainsMultipleEntities)
			{
				normalisedPath = DbPath.GetLabelledEntityRoot(path.EntityLabel);
			}
			else
			{
				normalisedPath = DbPath.SingleEntityRoot;
			}

			// we might just have entity/
			//  in which case return true
			if (path.CorePath == "")
				return true;

			// A property the entity does not have gives false, not an exception. Registration
			// turns that into an exception, while selection yields nothing.
			if (!sandbox.HasEntityProperty(entity, path.CorePath))
				return false;
			var spec = sandbox.GetEntitySpec(entity);
			// The key uses the spec's normal form of the member path, not the form the caller
			// wrote.
			normalisedPath += spec.NormaliseMemberPath(path.CorePath);
			return true;
		}
		#endregion

		#region Registration


		/// <summary>
		/// Break the link between a PropertyRecord and a ControlNode
		/// </summary>
		/// <param name="controlNode">the control node to be deregistered</param>
		internal void UnregisterControlNode(ControlNode controlNode)
		{
			// The node's path must normalise to the key it was registered under, otherwise this
			// throws.
			string normalisedPath;
			if (!normaliseAbsoluteDbPath(controlNode.AbsoluteDbPath, out normalisedPath))
			{
				throw new InvalidOperationException(SystemMessage.Format("Attempting to unregister control with data base path that is not supported in the data model"));
			}

			Set<ControlNode> result;
			if (absoluteDbPathToControlNodes.TryGetValue(normalisedPath, out result) && result.Contains(controlNode))
			{
				result.Remove(controlNode);
			}
			else
			{
				throw new InvalidOperationException(SystemMessage.Format("Unable to locate given control node against its absolute path when unregistering.  Path is '{0}'", normalisedPath));
			}

			// Emptied sets are dropped so the map holds only paths that still have nodes.
			if (result.Count == 0)
				absoluteDbPathToControlNodes.Remove(normalisedPath);
		}




		/// <summary>
		/// Creates a link between a PropertyRecord and a ControlNode
		/// </summary>
		/// <param name="controlNode">the control node</param>
		internal void RegisterControlNode(ControlNode controlNode)
		{
			string normalisedPath;
			if (!normaliseAbsoluteDbPath(controlNode.AbsoluteDbPath, out normalisedPath))
			{
				throw new InvalidOperationException(SystemMessage.Format("Attempting to register control with data base path '{0}' that is not supported in the data model", controlNode.AbsoluteDbPath));
			}

			Set<ControlNode> result;
			// Several nodes may share one path, so each key holds a set.
			if (!absoluteDbPathToControlNodes.TryGetValue(normalisedPath, out result))
			{
				result = new Set<ControlNode>();
				absoluteDbPathToControlNodes[normalisedPath] = result;
			}
			result.Add(controlNode);
		}
		#endregion


		#region Public methods

		/// <summary>
		/// Creates a record that behind the scenes represents the term "unrelated property"
		/// </summary>
		internal PropertyRecord CreateIntermediatePropertyRecord()
		{
			var inter = new DataSpecs.StructSpec();
			Dictionary<string, object> stagingDatas = new Dictionary<string, object>();
			// The record belongs to whichever entity the labelling enumerates first, so at least
			// one entity must be labelled.
			PropertyRecord result = new PropertyRecord(entityLabelToEntity.Values.First(), inter, "__Not_Related_To_Any_Property__", stagingDatas, false, 0);

			return result;
		}

		/// <summary>
		/// Returns a copy of this root node
		/// </summary>
		/// <param name="newRoot">Ignored</param>
		/// <returns>never returns, always throw</returns>
		protected override ControlNode MakeCopy(RootControlNode newRoot)
		{
			throw new NotImplementedException("making a copy of a root node is not supported");
		}
		#endregion

		#region Properties
		internal override string AbsoluteDbPath
		{
			get
			{
				// Matches the key that normalisation gives the root's own path: the
				// multiple-entity root above one entity, and the single-entity root for one entity
				// or none.
				if (ContextContainsMultipleEntities)
				{
					return DbPath.MultipleEntityRoot;
				}
				else
				{
					return DbPath.SingleEntityRoot;
				}
			}
		}

		protected override DataSpecs.DataSpec OriginalPropertySpec
		{
			get
			{
				throw new NotImplementedException("Trying to get the property spec of the root node which is not logical, right?");
			}
		}


		/// <summary>
		/// Gets a value indicating whether the parent edit context contains more than one entity.
		/// </summary>
		/// <value>
		/// <c>true</c> if the edittig context contains multiple entities; otherwise, <c>false</c>.
		/// </value>
		public bool ContextContainsMultipleEntities
		{
			get
			{
				// Zero entities and one entity both count as a single-entity context.
				return entityLabelToEntity.Count > 1;
			}
		}
		#endregion


		private StateSandbox sandbox;


		/// <summary>
		/// An entity "label" is used to differentiate between entities of the same type.
		/// </summary>
		private Dictionary<string, DataReference> entityLabelToEntity;


		/// <summary>
		/// An entity "label" is used to differentiate between entities of the same type.
		/// </summary>
		private Dictionary<DataReference, string> entityToEntityLabel;


		/// <summary>
		/// Maps a entity-label-free path to a ControlNode
		/// </summary>
		private Dictionary<string, Set<ControlNode>> absoluteDbPathToControlNodes = new Dictionary<string, Set<ControlNode>>();

	}
}
