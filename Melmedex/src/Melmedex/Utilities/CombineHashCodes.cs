using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Provides methods to combine hash codes (optimized)
    /// </summary>
    public static class CombineHashCodes
    {
        /// <summary>
        /// Combines the hash codes into one that hopefully
        /// is unique enough.
        /// </summary>
        public static int Combine(params int[] hashes)
        {
            // Starting at 0 means an empty array gives 0, and a single hash comes back unchanged,
            // because 0 * 33 ^ h equals h.
            int hash = 0;
            // Order matters: swapping two inputs generally gives a different result. A null array
            // throws NullReferenceException when Length is read.
            for (int i = 0; i < hashes.Length; ++i)
            {
                // Overflow wraps silently in the default unchecked context, which is what keeps
                // the value inside int.
                hash = (hash << 5) + hash; // hash * 33
                hash ^= hashes[i];
            }
            return hash;
        }

        /// <summary>
        /// Hashes one entry for the object-based Combine methods. Nested object arrays are hashed
        /// by their contents instead of by reference.
        /// </summary>
        private static int GetEntryHash(object entry)
        {
            // different seed for null object
            int hash = 1642088727;
            // A null entry keeps the fixed seed, so null does not just add the same contribution
            // as an entry whose hash is 0.
            if (entry != null)
            {
                // Only object[] is unpacked. Other arrays and collections use their own
                // GetHashCode.
                var arr = entry as object[];
                if (arr != null)
                {
                    // use recursion to combine multi-level arrays
                    hash = Combine(arr);
                }
                else
                {
                    // Non-array entries must have a hash code that stays the same between calls
                    // for the combined value to be stable.
                    hash = entry.GetHashCode();
                }
            }
            return hash;
        }

        /// <summary>
        /// Combines the hash codes of each given object,
        /// recursing into object arrays.
        /// </summary>
        public static int Combine(params object[] objects)
        {
            // AsEnumerable sends the call to the generic overload instead of back to this params
            // overload.
            return Combine(objects.AsEnumerable());
        }

        /// <summary>
        /// Combines the hash codes of each given object,
        /// recursing into object arrays.
        /// </summary>
        public static int Combine<T>(this IEnumerable<T> objects)
        {
            // Gives the same mixing as the int[] overload, so an empty sequence gives 0.
            int hash = 0;
            // Each element is boxed to object so that null entries and nested object arrays are
            // handled by GetEntryHash.
            foreach (object entry in objects)
            {
                hash = (hash << 5) + hash; // hash * 33
                hash ^= GetEntryHash(entry);
            }
            return hash;
        }

        /// <summary>
        /// Combine integer hashes into one tuned for speed.
        /// </summary>
        public static int Combine(int hash1, int hash2)
        {
            // For example, Combine(1, 2) gives (33) ^ 2 = 35. The fixed-arity int overloads give
            // the same result as the params int[] form on the same values.
            return ((hash1 << 5) + hash1) ^ hash2; // (hash1 * 33) ^ hash2
        }
        public static int Combine(int hash1, int hash2, int hash3)
        {
            // This chains the pairwise step, matching the loop in Combine(params int[]).
            int hash12 = Combine(hash1, hash2);
            return (((hash12 << 5) + hash12) ^ hash3); // (hash12 * 33) ^ hash3
        }
        public static int Combine(int hash1, int hash2, int hash3, int hash4)
        {
            int h = Combine(hash1, hash2, hash3);
            return (((h << 5) + h) ^ hash4); // (h * 33) ^ hash4
        }
        public static int Combine(int hash1, int hash2, int hash3, int hash4, int hash5)
        {
            int h = Combine(hash1, hash2, hash3, hash4);
            return (((h << 5) + h) ^ hash5); // (h * 33) ^ hash5
        }

        /// <summary>
        /// Unlike the params object overload, a null argument here throws NullReferenceException,
        /// and an object[] is hashed by its own GetHashCode rather than by its contents.
        /// </summary>
        public static int Combine(this object obj1, object obj2)
        {
            return Combine(obj1.GetHashCode(), obj2.GetHashCode());
        }
        public static int Combine(object obj1, object obj2, object obj3)
        {
            return Combine(obj1.GetHashCode(), obj2.GetHashCode(),
                           obj3.GetHashCode());
        }
        public static int Combine(object obj1, object obj2, object obj3, object obj4)
        {
            return Combine(obj1.GetHashCode(), obj2.GetHashCode(),
                           obj3.GetHashCode(), obj4.GetHashCode());
        }
        public static int Combine(object obj1, object obj2, object obj3, object obj4, object obj5)
        {
            return Combine(obj1.GetHashCode(), obj2.GetHashCode(),
                           obj3.GetHashCode(), obj4.GetHashCode(),
                           obj5.GetHashCode());
        }
    }
}
