using Melmedex.Core.DataModel;
using Melmedex.Core.Locale;
using Melmedex.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.UI.Views.Property
{
	/// <summary>
	/// A key used by the transformation registry to look up plugins
	/// </summary>
	/// <remarks>
	/// The key is formed by a sequence of entities; it will identify exactly the set of (possibly aggregate) entities in an edit context.
	/// The edit context will be determined by the caller.
	/// </remarks>
	public class TransformationKey
	{
		/// <summary>
		/// Create a key that describes the edit context of entities whose types are specified as strings within a common container.
		/// </summary>
		/// <param name="containerType">The container of the entities whose types are being keyed here.</param>
		/// <param name="entityTypes">The local entity type identifiers.</param>
		public TransformationKey(string containerType, params string[] entityTypes)
			:
			this(convertTypeStringsToGlobalEntityTypes(containerType, entityTypes))
		{
		}



		/// <summary>
		/// Create a key that describes the edit context of entities described using GlobalEntityTypes.
		/// </summary>
		/// <param name="globalEntityTypes">The container and entity types of the entities being keyed here.</param>
		public TransformationKey(params GlobalEntityType[] globalEntityTypes)
			: this(convertGlobalEntityTypesToLabelledGlobalEntityTypes(globalEntityTypes))
		{
		}



		/// <summary>
		/// Create a key that describes the edit context of the given entities.
		/// </summary>
		/// <param name="entities">The entities to be keyed here</param>
		public TransformationKey(params DataReference[] entities)
			:
			this(convertDataReferencesToGlobalEntityTypes(entities))
		{
		}


		/// <summary>
		/// Creates a key that describes the edit context of many entities using entity labels
		/// </summary>
		/// <param name="labelToGlobalEntityType">Dictionary of entity label versus the type of entity</param>
		public TransformationKey(Dictionary<string, GlobalEntityType> labelToGlobalEntityType)
		{
			// Every other constructor ends here, so an empty array or dictionary passed to any of
			// them also throws.
			if (labelToGlobalEntityType.Count == 0)
				// having a key that consists of the empty set is too easy to get wrong so require each key to consist of
				// at least one iten.
				throw new InvalidOperationException("The key for a transformation must consist of at least one entity type");

			labelledGlobalEntityTypes = new List<LabelledGlobalEntityType>();
			foreach (KeyValuePair<string, GlobalEntityType> keyValue in labelToGlobalEntityType)
			{
				// Labels are dictionary keys and so unique. The sort orders by label, and the
				// entity type would only settle ties, which cannot occur within one key.
				labelledGlobalEntityTypes.Add(new LabelledGlobalEntityType(keyValue.Key, keyValue.Value));
			}

			// we sort so that different build orders result in the same key 
			labelledGlobalEntityTypes.Sort();
		}

		/// <summary>
		/// Creates a key that describes the edit context of many entities using entity labels.
		/// </summary>
		/// <param name="labelledEntities">Dictionary of entity label verus the entity (where you didn't know the global entity type)</param>
		public TransformationKey(Dictionary<string, DataReference> labelledEntities) :
			this(convertLabelledEntitiesToLabelledGlobalEntityTypes(labelledEntities))
		{
		}


		/// <summary>
		/// Converts the labelled entities to their corresponding global entity types.
		/// </summary>
		/// <param name="labelledEntities">The labelled entities.</param>
		/// <returns>A dictionary of entity label versus global entity type</returns>
		private static Dictionary<string, GlobalEntityType> convertLabelledEntitiesToLabelledGlobalEntityTypes(Dictionary<string, DataReference> labelledEntities)
		{
			var labelledGlobalEntityTypes = new Dictionary<string, GlobalEntityType>();
			foreach (KeyValuePair<string, DataReference> entityKeyPair in labelledEntities)
				labelledGlobalEntityTypes[entityKeyPair.Key] = new GlobalEntityType(entityKeyPair.Value);
			return labelledGlobalEntityTypes;
		}


		/// <summary>
		/// Converts strings for entity types to GlobalEntityType objects for a common container
		/// </summary>
		/// <param name="containerType">The type of the container of the type strings.</param>
		/// <param name="localEntityTypeIdentifiers">The local entity type identifiers.</param>
		/// <returns>An array of GlobalEntityTypes</returns>
		private static GlobalEntityType[] convertTypeStringsToGlobalEntityTypes(string containerType, params string[] localEntityTypeIdentifiers)
		{
			// Every identifier is paired with the same container type.
			GlobalEntityType[] result = new GlobalEntityType[localEntityTypeIdentifiers.Length];
			uint i = 0;
			foreach (string id in localEntityTypeIdentifiers)
				result[i++] = new GlobalEntityType(containerType, id);
			return result;
		}


		/// <summary>
		/// Converts GlobalEntityType objects to their corresponding labelled entity types, where each type is labelled by its local entity type identifier.
		/// </summary>
		/// <param name="globalEntityTypes">
		/// The global entity types to be converted.
		/// Note! The array here can't contain more than one GlobalEntityType that have the same local identifier.
		/// </param>
		/// <returns>
		/// A dictionary holding the entity id as keys and the global entity type objects as values.
		/// </returns>
		private static Dictionary<string, GlobalEntityType> convertGlobalEntityTypesToLabelledGlobalEntityTypes(GlobalEntityType[] globalEntityTypes)
		{
			// Each type is labelled by its local identifier. Two entities whose local type is
			// "Valve" would both need the label "Valve", so this throws, and such contexts need
			// the dictionary constructor with distinct labels. Only the local identifier is
			// compared, so equal identifiers from different containers also clash.
			Dictionary<string, GlobalEntityType> result = new Dictionary<string, GlobalEntityType>();
			foreach (var type in globalEntityTypes)
			{
				if(result.ContainsKey(type.EntityType))
					throw new InvalidOperationException(Message.Format("Unable to build transformation key for entities with the same local type identifiers without labels.  Found more than one local entity type identifier with value '{0}'.", type.EntityType));
				result[type.EntityType] = type;
			}
			return result;
		}


		/// <summary>
		/// Converts an entity reference to a global entity type
		/// </summary>
		/// <param name="entities">The entities to be converted.</param>
		/// <returns>An array of global entity types</returns>
		private static GlobalEntityType[] convertDataReferencesToGlobalEntityTypes(DataReference[] entities)
		{
			// Keys built from DataReference arrays are also labelled by local type, so the
			// duplicate rule above applies to them too.
			GlobalEntityType[] converted = new GlobalEntityType[entities.Length];
			uint i = 0;
			foreach (var entity in entities)
				converted[i++] = new GlobalEntityType(entity);
			return converted;
		}


		#region Equality/transformation

		/// <summary>
		/// Tests to determine if the object given is equal to this one based on the value of the global entity types
		/// </summary>
		/// <param name="other">The second type to be compared against</param>
		/// <returns>true iff the objects are equal, false if not</returns>
		public override bool Equals(object other)
		{
			// Any other type, or null, gives false.
			return other is TransformationKey && this.Equals(other as TransformationKey);
		}
		/// <summary>
		/// Tests to determine if the object given is equal to this one based on the value of the labels and the value of the global entity types
		/// </summary>
		/// <param name="other">The second type to be compared against</param>
		/// <returns>true iff the objects are equal, false if not</returns>
		public bool Equals(TransformationKey other)
		{
			if ((object)other == null)
				return false;

			// An ordered comparison is enough because both lists were sorted on construction. Keys
			// built from {b: T2, a: T1} and {a: T1, b: T2} both hold [(a, T1), (b, T2)] and are
			// equal.
			return Enumerable.SequenceEqual(labelledGlobalEntityTypes, other.labelledGlobalEntityTypes);
		}


		/// <summary>
		/// Returns a hash code for this key.
		/// </summary>
		/// <returns>The hash code generated for this key</returns>
		public sealed override int GetHashCode()
		{
			// Computed over the sorted list, so keys that are equal under Equals present the same
			// elements in the same order.
			return labelledGlobalEntityTypes.Combine();
		}


		/// <summary>
		/// The string repesentation of this type
		/// </summary>
		/// <returns>A string created by concatenating various strings to form a string that is a list of entity labels and entity types.</returns>
		public sealed override string ToString()
		{
			// Example output: "[(a => T1), (b => T2)]", with each element formatted by
			// LabelledGlobalEntityType.ToString in sorted order.
			string[] values = new string[labelledGlobalEntityTypes.Count];
			uint i = 0;
			foreach (var type in labelledGlobalEntityTypes)
			{
				values[i++] = type.ToString();
			}
			return string.Format("[{0}]", string.Join(", ", values));
		}


		/// <summary>
		/// Convert a Transformation key into its string form
		/// </summary>
		/// <param name="type">The type to be converted</param>
		/// <returns>The equivalent to ToString().</returns>
		public static explicit operator string(TransformationKey type)
		{
			return type.ToString();
		}


		/// <summary>
		/// Tests two keys for equality based on the value of the labels and the value of the global entity types
		/// </summary>
		/// <param name="a">The first key</param>
		/// <param name="b">The second key</param>
		/// <returns>true iff the labels are the same length, have the same labels in the same sequence, and have the same global entity types.</returns>
		public static bool operator ==(TransformationKey a, TransformationKey b)
		{
			if (a == (object)b)
				// since a is not a proper object yet we must cast it to Object becuase we will otherwise end up in endless
				// recursion using the ==, while a is null etc etc
				return true;

			// Reaching here with a null a means b is not null, so the keys differ. A null b is
			// handled by Equals.
			if ((object)a == null)
				return false;

			return a.Equals(b);
		}


		/// <summary>
		/// Tests two keys for inequality based on the value of the labels and the value of the global entity types
		/// </summary>
		/// <param name="a">The first key</param>
		/// <param name="b">The second key</param>
		/// <returns>true iff the labels are different lengths, have different labels or in different sequences, or have different global entity types (in sequence).</returns>
		public static bool operator !=(TransformationKey a, TransformationKey b)
		{
			return !(a == b);
		}
		#endregion


		#region helper units
		/// <summary>
		/// This class represents an entity that has an entity type
		/// </summary>
		/// <remarks>
		/// Each entity in a TransformationKey is uniquely identified by a (label,entitytype) pair.
		/// The "label" is an arbitrary string provided by the user
		/// </remarks>
		private class LabelledGlobalEntityType : IComparable<LabelledGlobalEntityType>
		{
			#region Constructors

			/// <summary>
			/// cTor
			/// </summary>
			/// <param name="label">The label that can be used to uniquely differentiate multitple instances of the same entity type in a the same edit context.</param>
			/// <param name="globalEntityType">The entity type for this entity</param>
			public LabelledGlobalEntityType(string label, GlobalEntityType globalEntityType)
			{
				// Labels come from dictionary keys, so they are never null here. Comparison and
				// hashing call into label directly.
				this.label = label;
				this.globalEntityType = globalEntityType;
			}
			#endregion


			#region Equality

			/// <summary>
			/// Tests to determine if the object given is equal to this one based on the value of the globalEntityType and the value of the label
			/// </summary>
			/// <param name="other">The second type to be compared against</param>
			/// <returns>true iff the objects are equal, false if not</returns>
			public override bool Equals(object other)
			{
				return other is LabelledGlobalEntityType && this.Equals(other as LabelledGlobalEntityType);
			}


			/// <summary>
			/// Tests to determine if the object given is equal to this one based on the value of the globalEntityType and the value of the label
			/// </summary>
			/// <param name="other">The second type to be compared against</param>
			/// <returns>true iff the objects are equal, false if not</returns>
			public bool Equals(LabelledGlobalEntityType other)
			{
				if ((object)other == null)
					return false;

				// Labels compare by string content.
				return label == other.label && globalEntityType == other.globalEntityType;
			}


			/// <summary>
			/// Returns a hash code for this labelled type.
			/// </summary>
			/// <returns>The hash code generated for this type based on the value of the label and the global entity type.</returns>
			public sealed override int GetHashCode()
			{
				// The hash covers both fields, as Equals does.
				return label.Combine(globalEntityType);
			}


			/// <summary>
			/// The string repesentation of this type
			/// </summary>
			/// <returns>A string created by concatenating [the label], "=>", [the value of the global entity type object returned by ToString()]
			/// The result is wrapped in parenthesis</returns>
			public sealed override string ToString()
			{
				return string.Format("({0} => {1})", label, globalEntityType);
			}


			/// <summary>
			/// Convert a LabelledGlobalEntityType into its string form
			/// </summary>
			/// <param name="type">The type to be converted</param>
			/// <returns>The equivalent to ToString().</returns>
			public static explicit operator string(LabelledGlobalEntityType type)
			{
				return type.ToString();
			}


			/// <summary>
			/// Tests two LabelledGlobalEntityTypes for equality based on the value of the type and the value of the globalEntityType objects
			/// </summary>
			/// <param name="a">The first type</param>
			/// <param name="b">The second type</param>
			/// <returns>true if the labels have the same content and the global entity types are equal, false</returns>
			public static bool operator ==(LabelledGlobalEntityType a, LabelledGlobalEntityType b)
			{
				if (a == (object)b)
					// since a is not a proper object yet we must cast it to Object becuase we will otherwise end up in endless
					// recursion using the ==, while a is null etc etc
					return true;

				// Both null count as equal, and exactly one null counts as unequal.
				if ((object)a == null)
					return false;

				return a.Equals(b);
			}


			/// <summary>
			/// Tests two LabelledGlobalEntityType for inequality based on the value of the label and the global entity type
			/// </summary>
			/// <param name="a">The first type</param>
			/// <param name="b">The second type</param>
			/// <returns>true iff the labels are different lengths or have different labels or in different sequences, or have different global entity types (in sequence).</returns>
			public static bool operator !=(LabelledGlobalEntityType a, LabelledGlobalEntityType b)
			{
				return !(a == b);
			}
			#endregion


			/// <summary>
			/// Orders by label first, and by entity type only when the labels match.
			/// string.CompareTo uses the current culture, so the label order follows it.
			/// </summary>
			public int CompareTo(LabelledGlobalEntityType other)
			{
				if (label == other.label)
					return globalEntityType.CompareTo(other.globalEntityType);

				return label.CompareTo(other.label);
			}

			/// <summary>
			/// The label
			/// </summary>
			private string label;
			/// <summary>
			/// The global entity type
			/// </summary>
			private GlobalEntityType globalEntityType;
		}
		#endregion

		#region Unit data

		/// <summary>
		/// A list of labelled global entity types that describes an edit context.
		/// </summary>
		/// <remarks>
		/// Two edit contexts are the same if and only if they have the same number number of entities, are in the same order, with the same global entity types.
		/// </remarks>
		private List<LabelledGlobalEntityType> labelledGlobalEntityTypes;
		#endregion
	}
}
