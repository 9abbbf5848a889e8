using System.Text.RegularExpressions;

namespace Melmedex.Core
{
    /// <summary>Patterns of the scripting language's syntax.</summary>
    public static class ScriptSyntaxHelper
    {
        /// <summary>A string literal in single or double quotes; a backslash escapes the next character.</summary>
        public static readonly Regex QuotedStringPattern = new Regex(@"""(?:[^""\\]|\\.)*""|'(?:[^'\\]|\\.)*'", RegexOptions.Compiled);
    }
}
