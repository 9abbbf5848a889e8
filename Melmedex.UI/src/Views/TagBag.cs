/*
 * Stores a collection of tag objects in a dictionary keyed by integers, and lets callers test for
 * or pull out tags by .NET type or by DataReference entity type. Searches scan the values in
 * dictionary enumeration order and return the first match. Equality and hashing look only at the
 * values, not the keys. Because of this, two bags that hold the same tags under different
 * numbering compare equal.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Melmedex.Utilities;

namespace Melmedex.UI.Views
{
    public class TagBag : Dictionary<int,object> 
    {

        #region Constructors

        public TagBag()
            : base()
        {
        }

        /// <summary>
        /// Keys follow argument order from 0, so TagBag(a, b) holds 0→a and 1→b.
        /// </summary>
        public TagBag(params object[] tags)
        {
            int index = 0;
            foreach (object obj in tags)
                this.Add(index++, obj);
        }

        #endregion

        public void Merge(TagBag bag)
        {
            // Continues numbering after the highest existing key, so removed keys cannot cause
            // a collision.
            int index = this.Count == 0 ? 0 : this.Keys.Max() + 1;
            foreach (object obj in bag.Values)
                this.Add(index++, obj);
        }

        public bool ContainsType(Type type)
        {
            foreach (object obj in Values)
            {
                // IsAssignableFrom makes a tag of a derived class, or of a class implementing an
                // interface, count as a match for the base or interface type.
                if (type.IsAssignableFrom(obj.GetType()))
                    return true;
            }
            return false;
        }

        public bool ContainsDataReferenceType(string entityType)
        {
            foreach (object entity in Values)
                if (entity is Melmedex.Core.DataModel.DataReference)
                    if ((entity as Melmedex.Core.DataModel.DataReference).Type == entityType)
                        return true;
            return false;
        }

        public T GetSingleTag<T>()
        {
            // Returns the first value that is a T in enumeration order. When none matches, the
            // result is default(T), which is null for reference types and, for example, 0 for int.
            foreach (object obj in Values)
                if (obj is T)
                    return (T)obj;
            return default(T);
        }

        public IEnumerable<T> GetTags<T>()
        {
            // Enumeration is lazy, so adding or removing tags while a caller is still iterating
            // throws InvalidOperationException from the dictionary.
            foreach (object obj in Values)
                if (obj is T)
                    yield return (T)obj;
        }

        /// <summary>
        /// The entity type is matched against DataReference.Type with exact, case-sensitive string
        /// equality.
        /// </summary>
        public Melmedex.Core.DataModel.DataReference GetSingleDataReferenceTag(string entityType)
        {
            foreach (object entity in Values)
                if (entity is Melmedex.Core.DataModel.DataReference)
                    if ((entity as Melmedex.Core.DataModel.DataReference).Type == entityType)
                        return (entity as Melmedex.Core.DataModel.DataReference);
            return null;
        }

        public IEnumerable<Melmedex.Core.DataModel.DataReference> GetDataReferenceTag(string entityType)
        {
            foreach (object entity in Values)
                if (entity is Melmedex.Core.DataModel.DataReference)
                    if ((entity as Melmedex.Core.DataModel.DataReference).Type == entityType)
                        yield return (entity as Melmedex.Core.DataModel.DataReference);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TagBag))
                return false;

            TagBag bag = obj as TagBag;

            // Keys are ignored here. Each value only needs an equal somewhere in the other bag, so
            // {0:a, 1:b} equals {0:b, 1:a}.
            if (this.Count != bag.Count)
                return false;

            foreach (object tag in this.Values)
            {
                bool found = false;
                foreach (object otag in bag.Values)
                    if (tag.Equals(otag))
                    {
                        found = true;
                        break;
                    }
                if (!found)
                    return false;
            }

            return true;
        }


        public override int GetHashCode()
        {
            // The hash ignores value order and repetition, as Equals does.
            int hash = this.Count;
            foreach (object obj in this.Values.Distinct())
                hash ^= obj == null ? 0 : obj.GetHashCode();
            return hash;
        }

    }
}
