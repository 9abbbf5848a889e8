/*
 * Wraps an identifier in a class tagged by a second type parameter, so ids for different kinds are
 * distinct types, and compares them by the value of Id.
 */
using System;

namespace Melmedex.Utilities {
    /// <summary> Type-safe capsule for holding and id related to type TUnique </summary>
    public class IdBase<TId, TUnique> {
        public readonly TId Id;

        #region Construction
        public IdBase(TId id)
        {
            Id = id;
        }
        #endregion

        public override bool Equals(Object obj) {
            return Equals(obj as IdBase<TId, TUnique>);
        }

        public bool Equals(IdBase<TId, TUnique> rhs) {
            if (rhs==null)
                return false;
            return Id.Equals(rhs.Id);
        }

        public override int GetHashCode() {
            // The hash also mixes in the tag type, but since equal objects always share TUnique,
            // equal ids still hash alike.
            return CombineHashCodes.Combine(Id, typeof(TUnique));
        }

        public sealed override String ToString() { return "<"+typeof(TUnique).Name+" "+Id+">"; }

        /// <summary>
        /// Two nulls compare equal, and a null left side returns before Equals is called on it.
        /// </summary>
        public static bool operator==(IdBase<TId, TUnique> lhs, IdBase<TId, TUnique> rhs) {
            if (ReferenceEquals(lhs, null))
                return ReferenceEquals(rhs, null);
            else
                return lhs.Equals(rhs);
        }
        public static bool operator!=(IdBase<TId, TUnique> lhs, IdBase<TId, TUnique> rhs) {
            return !(lhs==rhs);
        }
    }
}
