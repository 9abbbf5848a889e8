/*
 * Wraps text into lines no wider than a given width, breaking at spaces, tabs and carriage returns
 * and keeping each input '\n' as a paragraph break. Wrap and WrapWithLineLimit walk the paragraphs
 * and words while tracking the free columns on the current line. A word that does not fit either
 * moves to a new line or goes to AdjustLastWord. AdjustLastWord splits it at '.', '/' or backslash
 * segments, or character by character through SimpleRemainFiller, ending each forced break with a
 * hyphen and a line feed. The line-limited variants pass a remaining-line count through every
 * break, and when one line is left they write the end marker there and stop. A width of one skips
 * all of this and puts one character on each line.
 */
using System.Text;

namespace Melmedex.Utilities
{
    /// <summary>
    /// Provides facility for wrapping words.
    /// </summary>
    public class WordWrapper
    {
        /// <summary>
        /// End marker written as the final line when the line limit cuts the text short; it uses up
        /// one of the allowed lines.
        /// </summary>
        private static string _endWord = "....";
        /// <summary>
        /// Wrap text to a specified length.
        /// </summary>
        /// <param name="text">Text to wrap.</param>
        /// <param name="maxLength">Max length should be > 0.</param>
        /// <param name="smooth">
        /// Enable insert '-' into a long word to ensure that all rows have a specified length.
        /// </param>
        /// <returns>Wrapped text.</returns>
        public static string Wrap(string text, int maxLength, bool smooth)
        {
            // The result is null, not an empty string, for a non-positive width or empty input, so
            // callers must handle null.
            if (maxLength < 1 || string.IsNullOrEmpty(text))
            {
                return null;
            }

            // A width of one cannot hold a word plus the trailing space that the loop below always
            // writes, so each character gets its own line instead.
            if (maxLength == 1)
            {
                return WrapToSingleCharacter(text);
            }

            var result = new StringBuilder();

            // Only '\n' separates paragraphs; a '\r' left from a CRLF pair stays in the paragraph
            // and is later dropped as a word separator.
            var paragraphs = text.Split('\n');
            for (int paragraphNumber = 0; paragraphNumber < paragraphs.Length; paragraphNumber++)
            {
                string paragraph = paragraphs[paragraphNumber];
                // An empty paragraph adds one line break, which produces the blank line; when it
                // is the last one, the break written after the previous paragraph already ends the
                // text, so nothing is added.
                if (string.IsNullOrEmpty(paragraph))
                {
                    if (paragraphNumber < paragraphs.Length - 1)
                    {
                        result.AppendLine();
                    }
                    
                    continue;
                }

                // spaceLeft counts the free columns on the current line, and each placed word uses
                // its length plus one for the space after it. Example at width 10 with "abc defgh
                // ij": "abc " leaves 6, "defgh " leaves 0, so "ij" starts a new line with 7 left.
                int spaceLeft = maxLength;

                // RemoveEmptyEntries collapses runs of blanks, so spacing inside a paragraph is
                // not kept.
                foreach (var word in paragraph.Split(" \t\r".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // Fewer than two free columns cannot hold even a one-letter word and its
                    // space, so the line is closed first.
                    if (spaceLeft < 2)
                    {
                        result.AppendLine();
                        spaceLeft = maxLength;
                    }

                    // Using >= reserves room for the trailing space, so a word exactly as long as
                    // the free space counts as not fitting.
                    if (word.Length >= spaceLeft)
                    {
                        // In smooth mode the word starts on the current line and is broken to fill
                        // it. Otherwise only words longer than a whole line are broken, and
                        // shorter ones move down intact.
                        if (smooth)
                        {
                            string resultPart = AdjustLastWord(word, maxLength, spaceLeft, out int remainSpace, smooth);
                            result.AppendFormat("{0} ", resultPart);
                            spaceLeft = remainSpace;
                        }
                        else if (word.Length > maxLength) 
                        {
                            string resultPart = AdjustLastWord(word, maxLength, spaceLeft, out int remainSpace, smooth);
                            result.AppendFormat("{0} ", resultPart);
                            spaceLeft = remainSpace;
                        }
                        else
                        { 
                            result.AppendLine();
                            result.AppendFormat("{0} ", word);
                            // A word of exactly maxLength leaves -1 here; the check at the next
                            // word treats that like 0 and starts a new line.
                            spaceLeft = maxLength - (word.Length + 1);
                        }
                    }
                    else
                    {
                        result.AppendFormat("{0} ", word);
                        spaceLeft -= (word.Length + 1);
                    }
                }

                // Paragraphs are joined with AppendLine, which writes Environment.NewLine, while
                // breaks inside split words are a bare '\n'.
                if (paragraphNumber < paragraphs.Length - 1)
                {
                    result.AppendLine();
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Wrap text to a specified length and line limit.
        /// </summary>
        /// <param name="text">Text to wrap.</param>
        /// <param name="maxLength">Max length should be > 0.</param>
        /// <param name="maxLine">Max line limit should be > 0.</param>
        /// <param name="smooth">
        /// Enable insert '-' into a long word to ensure that all rows have a specified length.
        /// </param>
        /// <returns>Wrapped text.</returns>
        public static string WrapWithLineLimit(string text, int maxLength, int maxLine, bool smooth)
        {
            if (maxLine < 1 || maxLength < 1 || string.IsNullOrEmpty(text))
            {
                return null;
            }

            // Width one uses its own line-limited layout, which stops after maxLine characters and
            // writes no end marker.
            if (maxLength == 1)
            {
                return WrapToSingleCharacterWithLineLimit(text, maxLine);
            }

            // With a single line allowed there is no room for a marker line, so the marker line
            // of a two-line wrap closes the first line instead.
            if (maxLine == 1)
            {
                string twoLines = WrapWithLineLimit(text, maxLength, 2, smooth);
                int lineEnd = twoLines.IndexOf('\n');
                // TrimEnd removes the '\r' that AppendLine leaves where the newline is CRLF, so
                // the two pieces join without a stray character. A two-line wrap that contains no
                // break at all is returned unchanged.
                return lineEnd < 0 ? twoLines : twoLines.Substring(0, lineEnd).TrimEnd('\r') + twoLines.Substring(lineEnd + 1);
            }

            var result = new StringBuilder();

            var paragraphs = text.Split('\n');
            for (int paragraphNumber = 0; paragraphNumber < paragraphs.Length; paragraphNumber++)
            {
                string paragraph = paragraphs[paragraphNumber];
                if (string.IsNullOrEmpty(paragraph))
                {
                    if (paragraphNumber < paragraphs.Length - 1)
                    {
                        result.AppendLine();
                        // From here maxLine counts the lines still available, including the
                        // current one. Each break decrements it, and when one is left that line
                        // goes to the end marker and maxLine is set to 0 so the enclosing loops
                        // stop too.
                        if (--maxLine == 1)
                        {
                            result.Append(_endWord);
                            maxLine--;
                            break;
                        }
                    }
                    
                    continue;
                }

                int spaceLeft = maxLength;

                foreach (var word in paragraph.Split(" \t\r".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries))
                {
                    if (spaceLeft < 2)
                    {
                        result.AppendLine();
                        if (--maxLine == 1)
                        {
                            result.Append(_endWord);
                            maxLine--;
                            break;
                        }
              
                        spaceLeft = maxLength;
                    }

                    if (word.Length >= spaceLeft)
                    {
                        if (smooth)
                        {
                            // The helper uses up lines as it breaks the word and reports how many
                            // remain; a count of 0 means it has already written the end marker.
                            string resultPart = AdjustLastWordWithLineLimit(word, maxLength, maxLine, spaceLeft, out int remainSpace, out int remainLine, smooth);
                            result.AppendFormat("{0} ", resultPart);
                            maxLine = remainLine;
                            if (maxLine == 0)
                            {
                                break;
                            }

                            spaceLeft = remainSpace;
                        }
                        else if (word.Length > maxLength)
                        {
                            string resultPart = AdjustLastWordWithLineLimit(word, maxLength, maxLine, spaceLeft, out int remainSpace, out int remainLine, smooth);
                            result.AppendFormat("{0} ", resultPart);
                            maxLine = remainLine;
                            if (maxLine == 0)
                            {
                                break;
                            }

                            spaceLeft = remainSpace;
                        }
                        else
                        {
                            result.AppendLine();
                            if (--maxLine == 1)
                            {
                                result.Append(_endWord);
                                maxLine--;
                                break;
                            }

                            result.AppendFormat("{0} ", word);
                            spaceLeft = maxLength - (word.Length + 1);
                        }
                    }
                    else
                    {
                        result.AppendFormat("{0} ", word);
                        spaceLeft -= (word.Length + 1);
                    }
                }

                // A break out of the word loop leaves maxLine at 0, and this ends the paragraph
                // loop too, so nothing is written after the marker.
                if (maxLine == 0)
                {
                    break;
                }
                else if (paragraphNumber < paragraphs.Length - 1)
                {
                    result.AppendLine();
                    if (--maxLine == 1)
                    {
                        result.Append(_endWord);
                        maxLine--;
                        break;
                    }
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Picks one of three ways to break an overlong word: at '.' when that gives the most
        /// segments, at '/' or backslash when those give the most, or else character by character.
        /// A separator split is used only when it yields more segments than word.Length / maxLength
        /// (2 for a 28-character word at width 10), so a long word with few separators falls back
        /// to the character split. remainSpace returns the free columns on the last line written.
        /// </summary>
        private static string AdjustLastWord(string word, int maxLength, int spaceLeft, out int remainSpace, bool smooth)
        {
            remainSpace = spaceLeft;
            if (maxLength < 1 || string.IsNullOrEmpty(word))
            {
                return null;
            }

            string[] filepathWords = word.Split(".".ToCharArray(), System.StringSplitOptions.None);
            // Both splits keep empty entries, so each segment is followed by exactly one separator
            // in the word, which the position tracking in the slash branch relies on.
            string[] url = word.Split("/\\".ToCharArray(), System.StringSplitOptions.None);
            int proportionalWordLength = word.Length / maxLength;

            StringBuilder buf = new StringBuilder();

            // Example: "a.b/c.d" splits into three '.' segments and two slash segments, so the '.'
            // branch is taken. "abcdefghijkl" gives one segment either way, so it goes to the
            // character split.
            if (filepathWords.Length > url.Length && filepathWords.Length > proportionalWordLength)
            {
                //foreach filepath word
                foreach (var fileWord in filepathWords)
                {
                    if (remainSpace < 2)
                    {
                        // Breaks inside a word are a hyphen and a bare line feed, not
                        // Environment.NewLine.
                        buf.Append("-\n");
                        remainSpace = maxLength;
                    }

                    if (fileWord.Length >= remainSpace)
                    {
                        // Without smooth, a segment that does not fit first moves to a fresh line
                        // and is split further only if it is longer than that line. With smooth it
                        // starts filling the current line at once.
                        if (!smooth)
                        {
                            buf.Append("-\n");
                            remainSpace = maxLength;
                        }

                        // Every segment is followed by '.', including the last one, whose dot is
                        // removed before returning.
                        buf.AppendFormat("{0}.", SimpleRemainFiller(fileWord, maxLength, remainSpace, out remainSpace));
                    }
                    else
                    {
                        buf.AppendFormat("{0}.", fileWord);
                        remainSpace = remainSpace - (fileWord.Length + 1);
                    }
                }
            }
            else if (url.Length > filepathWords.Length && url.Length > proportionalWordLength)
            {
                //foreach url word
                int urlPosition = 0;
                foreach (var urlWord in url)
                {
                    // urlPosition is the segment's start in word, so the character right after the
                    // segment is the separator actually used there. The final segment has none,
                    // and a backslash is written as a placeholder that the trailing Remove drops.
                    char separator = urlPosition + urlWord.Length < word.Length ? word[urlPosition + urlWord.Length] : '\\';
                    urlPosition += urlWord.Length + 1;

                    if (remainSpace < 2)
                    {
                        buf.Append("-\n");
                        remainSpace = maxLength;
                    }

                    if (urlWord.Length >= remainSpace)
                    {
                        if (!smooth)
                        {
                            buf.Append("-\n");
                            remainSpace = maxLength;
                        }

                        // Each segment is written back with the separator that followed it in the
                        // input.
                        buf.AppendFormat("{0}{1}", SimpleRemainFiller(urlWord, maxLength, remainSpace, out remainSpace), separator);
                    }
                    else
                    {
                        buf.AppendFormat("{0}{1}", urlWord, separator);
                        remainSpace = remainSpace - (urlWord.Length + 1);
                    }
                }
            }
            else //other
            {
                buf.Append(SimpleRemainFiller(word, maxLength, spaceLeft, out remainSpace)).Append(' ');
            }

            // This drops the separator appended after the final segment. In the character-split
            // branch it drops a placeholder appended after the split word, so the word stays
            // whole.
            buf.Remove(buf.Length - 1, 1); //remove last processed character in the result string
            return buf.ToString();
        }

        /// <summary>
        /// Uses the same three strategies as AdjustLastWord, but every break also decrements
        /// remainLine. When one line is left the end marker is written, remainLine becomes 0 and
        /// splitting stops. Its branch tests use &gt;=, so ties go to the '.' branch; a word with
        /// no separators lands there while word.Length / maxLength is at most 1.
        /// </summary>
        private static string AdjustLastWordWithLineLimit(string word, int maxLength, int maxLine, int spaceLeft, out int remainSpace, out int remainLine, bool smooth)
        {
            remainSpace = spaceLeft;
            remainLine = maxLine;
            if (maxLength < 1 || maxLine < 1 || string.IsNullOrEmpty(word))
            {
                return null;
            }

            string[] filepathWords = word.Split(".".ToCharArray(), System.StringSplitOptions.None);
            string[] url = word.Split("/\\".ToCharArray(), System.StringSplitOptions.None);
            int proportionalWordLength = word.Length / maxLength;

            StringBuilder buf = new StringBuilder();

            if (filepathWords.Length >= url.Length && filepathWords.Length >= proportionalWordLength)
            {
                //foreach filepath word
                foreach (var fileWord in filepathWords)
                {
                    if (remainSpace < 2)
                    {
                        buf.Append("-\n");
                        if (--remainLine == 1)
                        {
                            buf.Append(_endWord);
                            remainLine = remainLine - 1;
                            break;
                        }
                
                        remainSpace = maxLength;
                    }

                    if (fileWord.Length >= remainSpace)
                    {
                        if (!smooth)
                        {
                            buf.Append("-\n");
                            if (--remainLine == 1)
                            {
                                buf.Append(_endWord);
                                remainLine = remainLine - 1;
                                break;
                            }
                  
                            remainSpace = maxLength;
                        }

                        // A remainLine of 0 back from the filler means the marker is already
                        // written, so no further segments follow.
                        buf.AppendFormat("{0}.", SimpleRemainFillerWithLineLimit(fileWord, maxLength, remainLine, remainSpace, out remainSpace, out remainLine));
                        if (remainLine == 0)
                        {
                            break;
                        }
                    }
                    else
                    {
                        buf.AppendFormat("{0}.", fileWord);
                        remainSpace = remainSpace - (fileWord.Length + 1);
                    }
                }
            }
            else if (url.Length > filepathWords.Length && url.Length >= proportionalWordLength)
            {
                //foreach url word
                int urlPosition = 0;
                foreach (var urlWord in url)
                {
                    char separator = urlPosition + urlWord.Length < word.Length ? word[urlPosition + urlWord.Length] : '\\';
                    urlPosition += urlWord.Length + 1;

                    if (remainSpace < 2)
                    {
                        buf.Append("-\n");
                        if (--remainLine == 1)
                        {
                            buf.Append(_endWord);
                            remainLine = remainLine - 1;
                            break;
                        }
                
                        remainSpace = maxLength;
                    }

                    if (urlWord.Length >= remainSpace)
                    {
                        if (!smooth)
                        {
                            buf.Append("-\n");
                            if (--remainLine == 1)
                            {
                                buf.Append(_endWord);
                                remainLine = remainLine - 1;
                                break;
                            }
                  
                            remainSpace = maxLength;
                        }

                        buf.AppendFormat("{0}{1}", SimpleRemainFillerWithLineLimit(urlWord, maxLength, remainLine, remainSpace, out remainSpace, out remainLine), separator);
                        if (remainLine == 0)
                        {
                            break;
                        }
                    }
                    else
                    {
                        buf.AppendFormat("{0}{1}", urlWord, separator);
                        remainSpace = remainSpace - (urlWord.Length + 1);
                    }
                }
            }
            else //other
            {
                buf.Append(SimpleRemainFillerWithLineLimit(word, maxLength, maxLine, spaceLeft, out remainSpace, out remainLine)).Append(' ');
            }

            // If the loop stopped right after appending the marker, the character removed here is
            // the marker's last dot.
            buf.Remove(buf.Length - 1, 1); //remove last processed character in the result string
            return buf.ToString();
        }

        /// <summary>
        /// Writes the word one character at a time, starting with spaceLeft free columns, and
        /// breaks whenever fewer than two remain, so a line started fresh holds maxLength - 1
        /// characters plus the hyphen. Example at width 5 with 5 free and "abcdefgh": the output is
        /// "abcd-", then "efgh-" and an empty new line, with remainSpace back at 5. A break is
        /// added even after the final character when it reaches the limit.
        /// </summary>
        private static string SimpleRemainFiller(string word, int maxLength, int spaceLeft, out int remainSpace)
        {
            remainSpace = spaceLeft;
            if (maxLength < 1 || string.IsNullOrEmpty(word))
            {
                return null;
            }

            StringBuilder buf = new StringBuilder();
            for (int i = 0; i < word.Length; i++)
            {
                buf.Append(word[i]); //append character from remain string
                if (--remainSpace < 2)
                {
                    buf.Append("-\n"); //if no space left, break into new line
                    remainSpace = maxLength;
                }
            }

            return buf.ToString();
        }

        /// <summary>
        /// Works like SimpleRemainFiller, but each break uses one of maxLine lines. When only one
        /// remains the end marker takes it, remainLine becomes 0 and the rest of the word is
        /// dropped.
        /// </summary>
        private static string SimpleRemainFillerWithLineLimit(string word, int maxLength, int maxLine, int spaceLeft, out int remainSpace, out int remainLine)
        {
            remainSpace = spaceLeft;
            remainLine = maxLine;
            if (maxLength < 1 || maxLine < 1 || string.IsNullOrEmpty(word))
            {
                return null;
            }

            StringBuilder buf = new StringBuilder();
            for (int i = 0; i < word.Length; i++)
            {
                buf.Append(word[i]); //append character from remain string
                if (--remainSpace < 2)
                {
                    buf.Append("-\n"); //if no space left, break into new line
                    if (--remainLine == 1)
                    {
                        buf.Append(_endWord);
                        remainLine = remainLine - 1;
                        break;
                    }
          
                    remainSpace = maxLength;
                }
            }

            return buf.ToString();
        }

        private static string WrapToSingleCharacter(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            // The split includes '\n', so paragraph breaks and blank lines disappear and every
            // character of every word ends up on its own line.
            var wordList = text.Split(" \n\t\r".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            var result = new StringBuilder();

            foreach (var word in wordList)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    result.Append(word[i]);
                    result.AppendLine();
                }
            }

            return result.ToString();
        }

        private static string WrapToSingleCharacterWithLineLimit(string text, int maxLine)
        {
            if (maxLine < 1 || string.IsNullOrEmpty(text))
            {
                return null;
            }

            var wordList = text.Split(" \n\t\r".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
            var result = new StringBuilder();

            foreach (var word in wordList)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    result.Append(word[i]);
                    result.AppendLine();
                    // Stops once maxLine characters are written, and unlike the other line-limited
                    // paths it appends no end marker.
                    if (--maxLine == 0)
                    {
                        return result.ToString();
                    }
                }
            }

            return result.ToString();
        }
    }
}
