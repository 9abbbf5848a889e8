/*
 * Splits off the dotted identifier at the end of the input and asks the engine for the names under
 * its object part. It keeps the names that start with the last segment, and Root plus any match
 * gives the completed line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Melmedex.Core.Scripting;

namespace Melmedex.Core.Shell
{
    /// <summary>
    /// The names that complete the last word of an input line ("os.pa" gives "path", ...). Root is
    /// the input before that word; GetNext and GetPrevious cycle through the matches.
    /// </summary>
    public class TabCompletionMatches
    {
        /// <summary>
        /// For example, "print(os.pa" yields "os.pa" and "x = os." yields "os.".
        /// </summary>
        private static readonly Regex _word = new Regex(@"([A-Za-z_][A-Za-z0-9_]*(?:\.[A-Za-z_][A-Za-z0-9_]*)*\.?)$");
        private readonly List<string> _matches;
        /// <summary>
        /// Starting at -1 makes the first GetNext give the first match and the first GetPrevious
        /// give the last.
        /// </summary>
        private int _index = -1;

        private TabCompletionMatches(string root, List<string> matches)
        {
            Root = root;
            _matches = matches;
        }

        public string Root { get; }
        public int Count => _matches.Count;

        public static TabCompletionMatches FindMatches(IScriptingEngine engine, string input)
        {
            input = input ?? string.Empty;
            Match m = _word.Match(input);
            // When the input has no trailing identifier, as when it ends in a space or "(", the
            // word is empty, so every top-level name is offered.
            string word = m.Success ? m.Value : string.Empty;
            int dot = word.LastIndexOf('.');
            string objectPath = dot < 0 ? string.Empty : word.Substring(0, dot);
            string partial = word.Substring(dot + 1);
            // Names starting with "_" are kept only when the typed part also starts with "_".
            var matches = engine.GetNames(objectPath).Where(n => n.StartsWith(partial) && (partial.StartsWith("_") || !n.StartsWith("_"))).Distinct().ToList();
            return new TabCompletionMatches(input.Substring(0, input.Length - partial.Length), matches);
        }

        public string GetNext()
        {
            _index = (_index + 1) % _matches.Count;
            return _matches[_index];
        }

        public string GetPrevious()
        {
            _index = _index <= 0 ? _matches.Count - 1 : _index - 1;
            return _matches[_index];
        }
    }
}
