/*
 * Dictionary spec that finds each entry's spec by key among its own struct members,
 * persistent-only members included.
 */
using System.Reflection;
using Melmedex.Core.DataSpecs;

namespace Melmedex.Core.DataModel.DataObjects
{
    /// <summary>A dictionary whose entries each have their own spec.</summary>
    public class HeterogeneousObjectDictionarySpec : StructSpec
    {
        public bool ShouldTranslateKeys { get; set; }
        public Assembly[] TranslationContextAssemblies { get; set; } = new Assembly[0];

        /// <summary>
        /// Always overwrites spec, setting it to null when the key has no member, and returns
        /// whether a member was found.
        /// </summary>
        public bool TryGetElementSpec(string key, ref DataSpec spec)
        {
            spec = GetMemberIncludingPersistentOnly(key);
            return spec != null;
        }
    }
}
