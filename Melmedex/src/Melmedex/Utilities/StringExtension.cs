namespace Melmedex.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Security.Cryptography;

    public static class StringExtension
    {
        public static string RemovePrefix(this string withPrefix, string prefix)
        {
            // StartsWith(string) compares using the current culture. For example,
            // "abc".RemovePrefix("ab") gives "c", while a missing prefix throws instead of
            // returning the input.
            if (!withPrefix.StartsWith(prefix))
            {
                throw new InvalidOperationException(string.Format("string.RemovePrefix (extension method): string '{0}' is not prefixed by '{1}'", withPrefix, prefix));
            }
            return withPrefix.Substring(prefix.Length);
        }

        /// <summary>
        /// "\n" is tried before "\r\n?", and "\r" then takes an optional following "\n", so "\r\n"
        /// is replaced as one unit: "a\r\nb\rc" becomes "a\nb\nc".
        /// </summary>
        private static Regex lineEndings = new Regex(@"\n|\r\n?");
        public static string NormalizeLineEndings(this string denormalised)
        {
            return lineEndings.Replace(denormalised, "\n");
        }

        /// <summary>
        /// Given a Text string and a designed encoding, return a string that can be encoded.
        /// This is mainly used for System.Security.Cryptography.MD5 and getting it to encode non-ascii
        /// strings
        /// </summary>
        /// <param name="toBeEncoded">Input that is to be checked and processed</param>
        /// <param name="encoding">Text Encoding type. E.g. System.Text.Encoding.ASCII.ToString()</param>
        /// <param name="replacement">Characters in toBeEncoded that cause encoding</param>
        /// <returns></returns>
        public static string ReplaceCharactersOutsideEncoding(this string toBeEncoded, Encoding encoding, string replacement)
        {
            StringBuilder result = new StringBuilder();
            // Whole text elements are tested, so a surrogate pair or a base character with
            // combining marks is kept or replaced as a unit.
            TextElementEnumerator e = StringInfo.GetTextElementEnumerator(toBeEncoded);
            while (e.MoveNext())
            {
                String textElement = e.GetTextElement();
                byte[] bytes = encoding.GetBytes(textElement);
                // Characters the encoding cannot represent come back different after a round trip.
                // With ASCII and "_", "café" becomes "caf_", but a literal "?" survives.
                bool encodingEquals = encoding.GetString(bytes) == textElement;
                if (encodingEquals)
                    result.Append(textElement);
                else
                    result.Append(replacement);
            }
            return result.ToString();
        }

        /// <summary>
        /// Removes a delimited string containing the first occurance of a search string.
        /// The delimiters are removed.  Example: Removing the line containing "EQUI" from "ABC\nDEF\nEQUIGHIJ\nKLM.
        /// <paramref name="searchString"/>This is the string in the search string.</param>
        /// </summary>
        public static string RemoveLineContainingFirstOccuranceOf(this string toBeReduced, string searchString)
        {
            return RemoveDelimitedSubstringContainingFirstOccuranceOf(toBeReduced, searchString, "\n");
        }

        public static string RemoveDelimitedSubstringContainingFirstOccuranceOf(this string toBeReduced, string searchString, string delimiter)
        {
            int indexResult = toBeReduced.IndexOf(searchString);
            if (indexResult == -1)
                return toBeReduced;
            // Example: "ABC\nDEF\nEQUIGHIJ\nKLM" with "EQUI" and "\n". The match is at 8, the
            // previous delimiter is at 7, so removal starts at 8. The next delimiter is at 16, so
            // removal ends at 17. The result is "ABC\nDEF\nKLM".
            int firstDelimiterIndex = toBeReduced.Substring(0, indexResult).LastIndexOf(delimiter);
            if (firstDelimiterIndex == -1)
                firstDelimiterIndex = 0;
            else
                firstDelimiterIndex += delimiter.Length;
            int secondDelimiterIndex = toBeReduced.IndexOf(delimiter, indexResult);
            // When the match is in the last segment, the text runs to the end, and the preceding
            // delimiter stays, so "A\nB" without "B" gives "A\n".
            if (secondDelimiterIndex == -1)
                secondDelimiterIndex = toBeReduced.Length;
            else
                secondDelimiterIndex += delimiter.Length;
            return toBeReduced.Remove(firstDelimiterIndex, secondDelimiterIndex - firstDelimiterIndex);
        }
    }
}
