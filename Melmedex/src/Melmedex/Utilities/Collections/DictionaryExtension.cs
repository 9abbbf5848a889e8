using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Melmedex.Utilities.Collections
{
    /// <summary>
    /// Defines extension methods on <c>Dictionary</c>.
    /// </summary>
    public static class DictionaryExtension
    {
        /// <summary>
        /// Adds a collection of <c>KeyValuePair</c>s to the dictionary.
        /// </summary>
        /// <param name="dict">The dictionary to add the entrie to.</param>
        /// <param name="entries">The key-value pairs to add.</param>
        public static void AddMany<TKey, TValue>(this Dictionary<TKey, TValue> dict, IEnumerable<KeyValuePair<TKey, TValue>> entries)
        {
            foreach (KeyValuePair<TKey, TValue> entry in entries)
            {
                // Throws on the first duplicate key, and the entries added before it stay in the
                // dictionary.
                dict.Add(entry.Key, entry.Value);
            }
        }

        /// <summary>
        /// Gets the value associated with a given key, or creates one if it does not exist.
        /// </summary>
        /// <param name="dict">The dictionary to access.</param>
        /// <param name="key">The key of the value.</param>
        /// <typeparam name="TKey">key type</typeparam>
        /// <typeparam name="TValue">value type</typeparam>
        public static TValue GetOrCreateValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key) where TValue : new()
        {
            TValue value;
            if (!dict.TryGetValue(key, out value))
            {
                // The new value is stored before it is returned, so changes the caller makes to a
                // reference-type value stay in the dictionary.
                value = new TValue();
                dict.Add(key, value);
            }
            return value;
        }

        /// <summary>
        /// Gets an IEnumerable of the value that is mapped from a key in a dictionary,
        /// or an empty IEnumerable if the dictionary has no mapping for the key.
        /// </summary>
        /// <param name="dict">The dictionary to access.</param>
        /// <param name="key">The key to access the value of.</param>
        /// <returns>A collection that contains at most one value mapped by a key.</returns>
        /// <typeparam name="TKey">key type</typeparam>
        /// <typeparam name="TValue">value type</typeparam>
        public static IEnumerable<TValue> EnumerateValueOrEmpty<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
        {
            // As an iterator, nothing runs until the result is enumerated, and each enumeration
            // looks up the key again.
            TValue value;
            if (dict.TryGetValue(key, out value))
            {
                yield return value;
            }
        }

        /// <summary>
        /// Gets a read-only view of a dictionary.
        /// </summary>
        /// <param name="dict">The dictionary to access.</param>
        /// <returns>The read-only view.</returns>
        /// <typeparam name="TKey">key type</typeparam>
        /// <typeparam name="TValue">value type</typeparam>
        public static ReadOnlyDictionary<TKey, TValue> ToReadOnlyDictionary<TKey, TValue>(this Dictionary<TKey, TValue> dict)
        {
            // This is a view, not a copy: later changes to dict show through it.
            return new ReadOnlyDictionary<TKey, TValue>(dict);
        }

        /// <summary>
        /// Tries to fetch a value and cast it in one operation, like F#'s tryDownCast function.
        /// </summary>
        /// <typeparam name="TValue">value type</typeparam>
        /// <typeparam name="TKey">key type</typeparam>
        /// <typeparam name="TDictionaryValue">dictionary value type</typeparam>
        public static bool TryGetValueCast<TValue, TKey, TDictionaryValue>(this IDictionary<TKey, TDictionaryValue> dict, TKey key, out TValue value)
        {
            TDictionaryValue dictionaryValue;
            var result = dict.TryGetValue(key, out dictionaryValue);
            // A present key whose value is null gives default(TValue) and returns true. A value of
            // the wrong type throws InvalidCastException instead of returning false.
            if (dictionaryValue != null)
            {
                value = (TValue)(object)dictionaryValue;
                return result;
            }
            value = default(TValue);
            return result;
        }

    }
}
