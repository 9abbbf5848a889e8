using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>
    /// A spec made of named member specs. Member paths join names with '.', e.g. "Size.Width".
    /// </summary>
    public class StructSpec : GenericDataSpec<IDictionary<string, object>>
    {
        private Dictionary<string, DataSpec> _members = new Dictionary<string, DataSpec>();
        private HashSet<string> _persistentOnly = new HashSet<string>();

        public void AddMember(string name, DataSpec spec, bool persistentOnly = false)
        {
            _members[name] = spec;
            if (persistentOnly)
                _persistentOnly.Add(name);
        }

        public override DataSpec Clone()
        {
            var clone = (StructSpec)base.Clone();
            clone._members = _members.ToDictionary(p => p.Key, p => p.Value.Clone());
            clone._persistentOnly = new HashSet<string>(_persistentOnly);
            return clone;
        }

        /// <summary>The names of the members the user sees (those kept only for storage are left out).</summary>
        public string[] GetMemberNames() => _members.Keys.Where(k => !_persistentOnly.Contains(k)).ToArray();

        /// <summary>All members, those kept only for storage included.</summary>
        internal IEnumerable<string> GetAllMemberNames() => _members.Keys.ToList();

        internal bool IsPersistentOnly(string name) => _persistentOnly.Contains(name);

        public DataSpec GetMember(string path)
        {
            DataSpec spec = GetMemberIncludingPersistentOnly(path);
            return spec != null && !_persistentOnly.Contains(path) ? spec : null;
        }

        /// <summary>The spec at a member path, following nested struct specs; null when there is none.</summary>
        public DataSpec GetMemberIncludingPersistentOnly(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            DataSpec spec;
            if (_members.TryGetValue(path, out spec))
                return spec;
            int dot = path.IndexOf('.');
            if (dot < 0 || !_members.TryGetValue(path.Substring(0, dot), out spec))
                return null;
            return (spec as StructSpec)?.GetMemberIncludingPersistentOnly(path.Substring(dot + 1));
        }

        public void SetMemberSpec(string path, DataSpec spec)
        {
            int dot = path.IndexOf('.');
            DataSpec parent;
            if (dot >= 0 && _members.TryGetValue(path.Substring(0, dot), out parent) && parent is StructSpec)
                ((StructSpec)parent).SetMemberSpec(path.Substring(dot + 1), spec);
            else
                _members[path] = spec;
        }

        public override object ConvertToImplementationType(object value, IExecutionContext context)
        {
            var values = value as IDictionary<string, object>;
            if (values == null)
                throw new Units.ValidationException(string.Format("'{0}' is not a {1}.", value, TypeString));
            return values.ToDictionary(p => p.Key, p => GetMemberIncludingPersistentOnly(p.Key) is DataSpec s ? s.Validate(p.Value, context) : p.Value);
        }

        public override bool IsEquivalentTo(DataSpec other)
        {
            var s = other as StructSpec;
            return base.IsEquivalentTo(other) && s._members.Count == _members.Count
                && _members.All(p => s._members.TryGetValue(p.Key, out DataSpec o) && p.Value.IsEquivalentTo(o));
        }

        /// <summary>The member path in its normal form: no blanks, no leading '.'.</summary>
        public string NormaliseMemberPath(string path) => string.Concat(path.Where(c => !char.IsWhiteSpace(c))).TrimStart('.');

        public static string MakeMemberPath(string path, string member) => string.IsNullOrEmpty(path) ? member : path + "." + member;

        /// <summary>
        /// Reads a leading member name (optionally after a '.') from input; remainder is the rest.
        /// False when input does not start with a name (e.g. an index "[2]").
        /// </summary>
        public static bool TryParseMemberPath(string input, out string name, out string remainder, out bool isNotMember, out string memberSuffix)
        {
            name = remainder = memberSuffix = string.Empty;
            isNotMember = false;
            string text = input.StartsWith(".") ? input.Substring(1) : input;
            int end = 0;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_') && !(end == 0 && char.IsDigit(text[0])))
                end++;
            if (end == 0)
                return false;
            name = text.Substring(0, end);
            remainder = text.Substring(end);
            return true;
        }
    }
}
