/*
 * Identifier wrapper whose equality goes by Id alone, while TUnique only tags the type, so ids
 * with different tags are distinct types and Equals(object) returns false between them.
 */
using System;

namespace LormeLix
{
    public class IdBase<TId, TUnique>
    {
        public readonly TId Id;

        public IdBase(TId id)
        {
            Id = id;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IdBase<TId, TUnique>);
        }

        public bool Equals(IdBase<TId, TUnique> rhs)
        {
            if (rhs == null)
                return false;

            return Id.Equals(rhs.Id);
        }

        public override int GetHashCode()
        {
            return CombineHashCodes.Combine(Id, typeof(TUnique));
        }

        public override string ToString()
        {
            // An IdBase<int, Order> with Id 5 prints as <Order 5>.
            return "<" + typeof(TUnique).Name + " " + Id.ToString() + ">";
        }

        /// <summary>
        /// ReferenceEquals tests null without calling this operator again; a null right side
        /// reaches Equals, which returns false.
        /// </summary>
        public static bool operator ==(IdBase<TId, TUnique> lhs, IdBase<TId, TUnique> rhs)
        {
            // Check for null on left side.
            if (Object.ReferenceEquals(lhs, null))
            {
                // If both are null, return true.
                return Object.ReferenceEquals(rhs, null);
            }
            return lhs.Equals(rhs);
        }

        public static bool operator !=(IdBase<TId, TUnique> lhs, IdBase<TId, TUnique> rhs)
        {
            return !(lhs == rhs);
        }
    }
}
