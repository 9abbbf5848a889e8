using Melmedex.Core.DataModel;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;
using Melmedex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.UI.Views.Property
{
	/// <summary>
	/// Main entry point to relabelling model entities
	/// </summary>
	internal class TransformationContext
	{
		/// <summary>
		/// Default constructor. 
		/// </summary>
		public TransformationContext()
		{
		}


		/// <summary>
		/// Clears all of the currently labelled entities, this necessitates that any transfromation context properties previously returned is re-evaluated.
		/// </summary>
		internal void Clear()
		{
			incompleteEntityLabelling.Clear();
		}

		/// <summary>
		/// An entity with no label is ignored.
		/// </summary>
		internal void RemoveEntityFromEntityLabelling(DataReference entity)
		{
			string label = GetEntityLabel(entity);
			if (label != null)
			{
				incompleteEntityLabelling.Remove(label);
			}
		}


		/// <summary>
		/// Puts the given model entity into this UI's context
		/// </summary>
		/// <param name="entity">The model entity to be put into this UI's context</param>
		/// <param name="entityLabelForTransformation">The label to be applied to the entity for transformations</param>
		internal void ExtendEntityLabelling(DataReference entity, string entityLabelForTransformation)
		{
			// A null label leaves the entity out of the labelling without error. The two checks
			// keep the map one-to-one, one entity per label and one label per entity, and
			// GetEntityLabel relies on that.
			if (entityLabelForTransformation != null)
			{
				if (incompleteEntityLabelling.ContainsKey(entityLabelForTransformation))
				{
					throw new InvalidOperationException(
						SystemMessage.Format("Unable to add the entity {0} with the label {1} for transformation because the editing context has an existing entity {2} with that label.",
							entity, entityLabelForTransformation, incompleteEntityLabelling[entityLabelForTransformation]));
				}

				if (incompleteEntityLabelling.ContainsValue(entity))
				{
					throw new InvalidOperationException(
						SystemMessage.Format("Unable to add the entity {0} with the label {1} for transformation because the editing context has an existing label {2} for that entity.",
							entity, entityLabelForTransformation, GetEntityLabel(entity)));
				}

				incompleteEntityLabelling.Add(entityLabelForTransformation, entity);
			}
		}


		/// <summary>
		/// Applies the registered transformations to a list of property records.
		/// </summary>
		/// <param name="properties">List of property records to be transformed; replaced by the transformed records</param>
		/// <returns>
		/// true if the records were transformed, false if not.
		/// </returns>
		internal bool Transform(StateSandbox sandbox, ref List<PropertyRecord> properties, TransformationRegistry registry = null)
		{
			// A null registry falls back to the one on UIManager.Instance. A null result means
			// nothing was transformed, and properties is left as passed.
			var transformedData = (registry ?? UIManager.Instance.TransformationRegistry).Transform(properties, sandbox, incompleteEntityLabelling);

			if (transformedData == null)
				return false;

			// use whatever collection we need - transform returns an IEnumerable to reduce allocations
			properties = new List<PropertyRecord>();
			// InsertionOrder is renumbered from 0 in the order the records come back, so three
			// records get 0, 1 and 2. The caller's list is replaced, not modified.
			int insertOrder = 0;
			foreach (var record in transformedData)
			{
				record.InsertionOrder = insertOrder++;
				properties.Add(record);
			}

			return true;
		}


		internal bool TryGetTransformedRootNode(StateSandbox sandbox, ref List<PropertyRecord> properties, out IControlNode rootNode, TransformationRegistry registry = null)
		{
			var reg = registry ?? UIManager.Instance.TransformationRegistry;
			// A null root means no transformation applies, and the out value is then null.
			rootNode = reg.GetTransformedRootNode(properties, sandbox, incompleteEntityLabelling);

			if (rootNode == null)
				return false;

			return true;
		}


		/// <summary>
		/// True if the entity is in completly labelled labelled in this UI's entity context
		/// </summary>
		/// <param name="entity">The entity to be tested for being labelled</param>
		internal bool EntityIsLabelled(DataReference entity)
		{
			// Only labels given through ExtendEntityLabelling count. Labels that completion adds
			// later are not seen here.
			return incompleteEntityLabelling.ContainsValue(entity);
		}

		/// <summary>
		/// Gets the label for entity.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>Returns the label for entity or null if the entity hasn't got a label yet.</returns>
		internal string GetEntityLabel(DataReference entity)
		{
			List<string> existingLabels = new List<string>();
			foreach (KeyValuePair<string, DataReference> currLabel in incompleteEntityLabelling)
			{
				if (currLabel.Value == entity)
					existingLabels.Add(currLabel.Key);
			}

			if (existingLabels.Count == 0)
				return null;

			// More than one label throws, but ExtendEntityLabelling never lets that arise.
			if (existingLabels.Count != 1)
			{
				throw new InvalidOperationException(
					SystemMessage.Format("Entity {0} has more than one transformation label.  The labels are '{1}'.", entity, string.Join("', '", existingLabels.GetArray())));
			}

			return existingLabels[0];
		}


		/// <summary>
		/// Get a dictionary of the labelled entities in the current context.
		/// </summary>
		/// <returns>The entity labelling</returns>
		internal IDictionary<DataReference, string> GetEntityLabelling()
		{
			var entityToLabel = new Dictionary<DataReference, string>();
			foreach (KeyValuePair<string, DataReference> pair in incompleteEntityLabelling)
			{
				entityToLabel[pair.Value] = pair.Key;
			}
			return entityToLabel;
		}

		private Dictionary<string, DataReference> incompleteEntityLabelling = new Dictionary<string, DataReference>();
	}
}
