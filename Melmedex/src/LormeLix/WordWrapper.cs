using System;
using System.Collections.Generic;
using System.Text;

namespace LormeLix
{
    /// <summary>
    /// Wraps text to a maximum line length, optionally limiting the number of lines.
    /// </summary>
    public class WordWrapper
    {
        /// <summary>
        /// Marker appended in place of the remaining text when a line limit cuts the output.
        /// </summary>
        private static string _endWord = "....";

        /// <summary>
        /// Control how the begining '\n' are treated.
        /// </summary>
        /// <param name="text">The string to break</param>
        /// <param name="maxLength">Maximum line length</param>
        /// <param name="smooth">Parameter to indicate if the hyper lengthy word can break anywhere.</param>
        /// <returns>The new block of wrapped string</returns>
        public static string Wrap(string text, int maxLength, bool smooth)
        {
            // Invalid input returns null, not an empty string, so callers must check for null.
            if (maxLength < 1
                || string.IsNullOrEmpty(text)) return null;
            if (maxLength == 1) return WrapToSingleCharacter(text);
            //--> Parameters to manage the lines
            StringBuilder RetLines = new StringBuilder();
            int charLeft = maxLength;
            //--> Get all  lines passed '\n'
            string[] lines = text.Split("\n".ToCharArray());
            for (int m = 0; m < lines.Length; m++)
            {
                string line = lines[m];
                //--> Get out if empty line
                if (string.IsNullOrEmpty(line)
                    && m < lines.Length - 1)
                {
                    RetLines.AppendLine();
                    continue;
                }
                charLeft = maxLength;
                //--> Get all words of the line
                string[] words = line.Split(" \t\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string word in words)
                {
                    //--> Break the line if only room for one character (optional)
                    if (charLeft < 2)
                    {
                        RetLines.AppendLine();
                        charLeft = maxLength;
                    }
                    // The >= test reserves a column for the trailing space. For example, with 5
                    // left, a 5-letter word needs 6 and moves to a new line.
                    if (word.Length >= charLeft)
                    {
                        if (smooth)
                        {
                            //--> Try to cut the word for better presentation
                            int remainSpace = charLeft;
                            RetLines.AppendFormat("{0} ",
                                AdjustLastWord(word, maxLength, charLeft, out remainSpace, smooth));
                            charLeft = remainSpace;
                        }
                        else
                        {
                            // Even in non-smooth mode, a word longer than a full line must be
                            // split.
                            if (word.Length > maxLength)
                            {
                                int remainSpace = charLeft;
                                RetLines.AppendFormat("{0} ",
                                    AdjustLastWord(word, maxLength, charLeft, out remainSpace, smooth));
                                charLeft = remainSpace;
                            }
                            else
                            {
                                RetLines.AppendLine();
                                RetLines.AppendFormat("{0} ", word);
                                charLeft = maxLength - (word.Length + 1);
                            }
                        }
                    }
                    else
                    {
                        RetLines.AppendFormat("{0} ", word);
                        charLeft -= (word.Length + 1);
                    }
                }
                // Keeps the original line breaks, but not after the last line.
                if (m < lines.Length - 1)
                    RetLines.AppendLine();
            }
            return RetLines.ToString();
        }

        /// <summary>
        /// Handle well if the output is not supposed to be endless (optmized for readability)
        /// </summary>
        /// <param name="text">The string to break</param>
        /// <param name="maxLength">Maximum line length</param>
        /// <param name="maxLine">The maximum number of lines will appear in the output string</param>
        /// <param name="smooth">Parameter to indicate if the hyper lengthy word can break anywhere.</param>
        /// <returns>The new block of wrapped string with specified number of lines or less</returns>
        public static string WrapWithLineLimit(string text, int maxLength, int maxLine, bool smooth)
        {
            if (maxLine < 1
                || maxLength < 1
                || string.IsNullOrEmpty(text)) return null;
            if (maxLength == 1) return WrapToSingleCharacterWithLineLimit(text, maxLine);
            // With a single line allowed there is no room for a marker line, so the marker line
            // of a two-line wrap closes the first line instead.
            if (maxLine == 1)
            {
                string twoLines = WrapWithLineLimit(text, maxLength, 2, smooth);
                int lineEnd = twoLines.IndexOf('\n');
                return lineEnd < 0 ? twoLines : twoLines.Substring(0, lineEnd).TrimEnd('\r') + twoLines.Substring(lineEnd + 1);
            }
            //--> Parameters to manage the lines
            StringBuilder RetLines = new StringBuilder();
            int charLeft = maxLength;
            //--> Get all  lines passed '\n'
            string[] lines = text.Split("\n".ToCharArray());
            for (int m = 0; m < lines.Length; m++)
            {
                string line = lines[m];
                //--> Get out if empty line
                if (string.IsNullOrEmpty(line)
                    && m < lines.Length - 1)
                {
                    RetLines.AppendLine();
                    // Counting down maxLine: when one line is left, it is taken by _endWord and
                    // the output stops.
                    if (--maxLine != 1)
                        continue;
                    RetLines.Append(_endWord);
                    // maxLine reaches 0 here, which tells the checks after the loop to stop
                    // processing.
                    maxLine--;
                    break;
                }
                charLeft = maxLength;
                //--> Get all words of the line
                string[] words = line.Split(" \t\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string word in words)
                {
                    //--> Break the line if only room for one character (optional)
                    if (charLeft < 2)
                    {
                        RetLines.AppendLine();
                        if (--maxLine == 1)
                        {
                            RetLines.Append(_endWord);
                            maxLine--;
                            break;
                        }
                        charLeft = maxLength;
                    }
                    if (word.Length >= charLeft)
                    {
                        if (smooth)
                        {
                            //--> Try to cut the word for better presentation
                            int remainSpace = charLeft;
                            int remainLine = maxLine;
                            RetLines.AppendFormat("{0} ",
                                AdjustLastWordWithLineLimit(word, maxLength, maxLine, charLeft, out remainSpace,
                                    out remainLine, smooth));
                            // The helper may use up the line budget. Zero means it already
                            // appended _endWord.
                            maxLine = remainLine;
                            if (maxLine == 0)
                                break;
                            charLeft = remainSpace;
                        }
                        else
                        {
                            if (word.Length > maxLength)
                            {
                                int remainSpace = charLeft;
                                int remainLine = maxLine;
                                RetLines.AppendFormat("{0} ",
                                    AdjustLastWordWithLineLimit(word, maxLength, maxLine, charLeft, out remainSpace,
                                        out remainLine, smooth));
                                maxLine = remainLine;
                                if (maxLine == 0)
                                    break;
                                charLeft = remainSpace;
                            }
                            else
                            {
                                RetLines.AppendLine();
                                if (--maxLine == 1)
                                {
                                    RetLines.Append(_endWord);
                                    maxLine--;
                                    break;
                                }
                                RetLines.AppendFormat("{0} ", word);
                                charLeft = maxLength - (word.Length + 1);
                            }
                        }
                    }
                    else
                    {
                        RetLines.AppendFormat("{0} ", word);
                        charLeft -= (word.Length + 1);
                    }
                }
                // Breaking out of the word loop does not leave the line loop, so this stops the
                // outer loop.
                if (maxLine == 0)
                    break;
                if (m < lines.Length - 1)
                {
                    RetLines.AppendLine();
                    if (--maxLine == 1)
                    {
                        RetLines.Append(_endWord);
                        maxLine--;
                        break;
                    }
                }
            }
            return RetLines.ToString();
        }

        /// <summary>
        /// Break the short word based on character set and type (Latin)
        /// </summary>
        /// <param name="word">The string to break</param>
        /// <param name="maxLength">Maximum line length</param>
        /// <param name="spaceLeft">Space left</param>
        /// <param name="remainSpace">Space left after cuttings</param>
        /// <param name="smooth">Parameter to indicate if the hyper lengthy word can break anywhere</param>
        /// <returns>The block of wrapped string</returns>
        private static string AdjustLastWord(string word, int maxLength, int spaceLeft, out int remainSpace, bool smooth)
        {
            remainSpace = spaceLeft;
            if (maxLength < 1
                || string.IsNullOrEmpty(word)) return null;

            //--> Get all archs in the word
            string[] dots = word.Split(".".ToCharArray());
            string[] slashes = word.Split("/\\".ToCharArray());
            // Number of whole lines the word would fill. For example, length 25 at width 10 gives
            // 2.
            int lines = word.Length / maxLength;
            StringBuilder RetLines = new StringBuilder();
            // Splits on dots only when there are more dot pieces than slash pieces and more than
            // the full-line count. Otherwise the word is cut character by character.
            if (dots.Length > slashes.Length
                && dots.Length > lines)
            {
                foreach (string dot in dots)
                {
                    if (remainSpace < 2)
                    {
                        RetLines.Append("-\n");
                        remainSpace = maxLength;
                    }
                    if (dot.Length >= remainSpace)
                    {
                        if (!smooth)
                        {
                            RetLines.Append("-\n");
                            remainSpace = maxLength;
                        }
                        // The helper updates remainSpace directly, through the out argument.
                        RetLines.AppendFormat("{0}.",
                            SimpleRemainFiller(dot, maxLength, remainSpace, out remainSpace));
                    }
                    else
                    {
                        RetLines.AppendFormat("{0}.", dot);
                        remainSpace = remainSpace - (dot.Length + 1);
                    }
                }
            }
            else if (slashes.Length > dots.Length
                && slashes.Length > lines)
            {
                int pos = 0;
                foreach (string slash in slashes)
                {
                    char sep = pos + slash.Length < word.Length ? word[pos + slash.Length] : '\\';
                    pos += slash.Length + 1;
                    if (remainSpace < 2)
                    {
                        RetLines.Append("-\n");
                        remainSpace = maxLength;
                    }
                    if (slash.Length >= remainSpace)
                    {
                        if (!smooth)
                        {
                            RetLines.Append("-\n");
                            remainSpace = maxLength;
                        }
                        // Every separator is written back as it appeared in the input.
                        RetLines.AppendFormat("{0}{1}",
                            SimpleRemainFiller(slash, maxLength, remainSpace, out remainSpace), sep);
                    }
                    else
                    {
                        RetLines.AppendFormat("{0}{1}", slash, sep);
                        remainSpace = remainSpace - (slash.Length + 1);
                    }
                }
            }
            else
                return SimpleRemainFiller(word, maxLength, spaceLeft, out remainSpace);
            // Drops the last appended character, which is the extra separator of the dot or
            // slash path.
            RetLines.Remove(RetLines.Length - 1, 1);
            return RetLines.ToString();
        }

        /// <summary>
        /// Control how the last ouput lines are formed to match the number of lines (maxLine)
        /// </summary>
        /// <param name="word">The string to break</param>
        /// <param name="maxLength">Maximum line length</param>
        /// <param name="maxLine">Maximum number of broken lines</param>
        /// <param name="spaceLeft">Space left</param>
        /// <param name="remainSpace">Space left after cuttings</param>
        /// <param name="remainLine">Lines left after cuttings</param>
        /// <param name="smooth">Parameter to indicate if the hyper lengthy word can break anywhere</param>
        /// <returns>The block of wrapped string based on maximum number of lines supplied</returns>
        private static string AdjustLastWordWithLineLimit(string word, int maxLength, int maxLine, int spaceLeft, out int remainSpace, out int remainLine, bool smooth)
        {
            remainSpace = spaceLeft;
            remainLine = maxLine;
            if (maxLength < 1
                || maxLine < 1
                || string.IsNullOrEmpty(word)) return null;

            //--> Get all archs in the word
            string[] dots = word.Split(".".ToCharArray());
            string[] slashes = word.Split("/\\".ToCharArray());
            int lines = word.Length / maxLength;
            StringBuilder RetLines = new StringBuilder();

            // Unlike AdjustLastWord, ties go to the dot branch here (>=), so the two methods can
            // split the same word differently.
            if (dots.Length >= slashes.Length
                && dots.Length >= lines)
            {
                foreach (string dot in dots)
                {
                    if (remainSpace < 2)
                    {
                        RetLines.Append("-\n");
                        if (--remainLine == 1)
                        {
                            RetLines.Append(_endWord);
                            remainLine--;
                            break;
                        }
                        remainSpace = maxLength;
                    }
                    if (dot.Length >= remainSpace)
                    {
                        if (!smooth)
                        {
                            RetLines.Append("-\n");
                            if (--remainLine == 1)
                            {
                                RetLines.Append(_endWord);
                                remainLine--;
                                break;
                            }
                            remainSpace = maxLength;
                        }
                        RetLines.AppendFormat("{0}.",
                            SimpleRemainFillerWithLineLimit(dot, maxLength, remainLine, remainSpace, out remainSpace,
                                out remainLine));
                        // Zero means the filler already wrote _endWord, so nothing more may be
                        // appended.
                        if (remainLine == 0)
                            break;
                    }
                    else
                    {
                        RetLines.AppendFormat("{0}.", dot);
                        remainSpace = remainSpace - (dot.Length + 1);
                    }
                }
            }
            else if (slashes.Length > dots.Length
                && slashes.Length >= lines)
            {
                int pos = 0;
                foreach (string slash in slashes)
                {
                    char sep = pos + slash.Length < word.Length ? word[pos + slash.Length] : '\\';
                    pos += slash.Length + 1;
                    if (remainSpace < 2)
                    {
                        RetLines.Append("-\n");
                        if (--remainLine == 1)
                        {
                            RetLines.Append(_endWord);
                            remainLine--;
                            break;
                        }
                        remainSpace = maxLength;
                    }
                    if (slash.Length >= remainSpace)
                    {
                        if (!smooth)
                        {
                            RetLines.Append("-\n");
                            if (--remainLine == 1)
                            {
                                RetLines.Append(_endWord);
                                remainLine--;
                                break;
                            }
                            remainSpace = maxLength;
                        }
                        RetLines.AppendFormat("{0}{1}",
                            SimpleRemainFillerWithLineLimit(slash, maxLength, remainLine, remainSpace, out remainSpace,
                                out remainLine), sep);
                        if (remainLine == 0)
                            break;
                    }
                    else
                    {
                        RetLines.AppendFormat("{0}{1}", slash, sep);
                        remainSpace = remainSpace - (slash.Length + 1);
                    }
                }
            }
            else
                return SimpleRemainFillerWithLineLimit(word, maxLength, maxLine, spaceLeft, out remainSpace, out remainLine);
            // When the line budget ran out, this removes the last character of _endWord, leaving
            // "...".
            RetLines.Remove(RetLines.Length - 1, 1);
            return RetLines.ToString();
        }

        /// <summary>
        /// Take the remaining free space and fill in with character progressively until there is no space left.
        /// Text is inserted vertically.
        /// </summary>
        /// <param name="word">The string to break</param>
        /// <param name="maxLength">Maximum line length</param>
        /// <param name="spaceLeft">Space left</param>
        /// <param name="remainSpace">Space remain after breaking</param>
        /// <returns>Remaining space filled with pieces of word (lengthy) with continuing to the next free cell</returns>
        private static string SimpleRemainFiller(string word, int maxLength, int spaceLeft, out int remainSpace)
        {
            remainSpace = spaceLeft;
            if (maxLength < 1
                || string.IsNullOrEmpty(word)) return null;
            StringBuilder RetLines = new StringBuilder();
            // Breaks when fewer than 2 columns remain, keeping one column for the "-" hyphen. For
            // example, with 4 left, "abcdef" gives "abc-\n" and continues.
            for (int i = 0; i < word.Length; i++)
            {
                RetLines.Append(word[i]);
                if (--remainSpace < 2)
                {
                    RetLines.Append("-\n");
                    remainSpace = maxLength;
                }
            }
            return RetLines.ToString();
        }

        /// <summary>
        /// Take the remaining free space and fill in with character progressively until there is no space left.
        /// Text is inserted vertically. And a constraint of line count.
        /// </summary>
        /// <param name="word">The string to break</param>
        /// <param name="maxLength">Maximum line length</param>
        /// <param name="maxLine">Maximum number lines allowed</param>
        /// <param name="spaceLeft">Space left</param>
        /// <param name="remainSpace">Space remain after cutting</param>
        /// <param name="remainLine">Remaining lines after cutting</param>
        /// <returns>Remaining space filled with pieces of word (lengthy) with continuing to the next free cell with a constraint of number of lines</returns>
        private static string SimpleRemainFillerWithLineLimit(string word, int maxLength, int maxLine, int spaceLeft, out int remainSpace, out int remainLine)
        {
            remainSpace = spaceLeft;
            remainLine = maxLine;
            if (maxLength < 1
                || maxLine < 1
                || string.IsNullOrEmpty(word)) return null;
            StringBuilder RetLines = new StringBuilder();
            for (int i = 0; i < word.Length; i++)
            {
                RetLines.Append(word[i]);
                if (--remainSpace < 2)
                {
                    RetLines.Append("-\n");
                    // When one line remains, that line holds _endWord, and the rest of the word is
                    // dropped.
                    if (--remainLine == 1)
                    {
                        RetLines.Append(_endWord);
                        remainLine--;
                        break;
                    }
                    remainSpace = maxLength;
                }
            }
            return RetLines.ToString();
        }

        /// <summary>
        /// Called when you invoke Wrap(text, 1) to wrap text to a character
        /// </summary>
        /// <param name="text">The string to break</param>
        /// <returns>New string block (wrapped)</returns>
        private static string WrapToSingleCharacter(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            // Newlines count as separators here too, so empty lines are not kept at width 1.
            string[] words = text.Split(" \n\t\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            StringBuilder RetLines = new StringBuilder();
            foreach (string word in words)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    RetLines.Append(word[i]);
                    RetLines.AppendLine();
                }
            }
            return RetLines.ToString();
        }

        /// <summary>
        /// Called when you invoke Wrap(text, 1) and want to have a constraint on the number of lines
        /// </summary>
        /// <param name="text">The string to break</param>
        /// <param name="maxLine">Maximum number of lines</param>
        /// <returns>New string block (wrapped) with constraint on number of lines</returns>
        private static string WrapToSingleCharacterWithLineLimit(string text, int maxLine)
        {
            if (maxLine < 1
                || string.IsNullOrEmpty(text)) return null;
            string[] words = text.Split(" \n\t\r".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            StringBuilder RetLines = new StringBuilder();
            foreach (string word in words)
            {
                for (int i = 0; i < word.Length; i++)
                {
                    RetLines.Append(word[i]);
                    RetLines.AppendLine();
                    // Exactly maxLine characters are emitted, with no _endWord marker, unlike the
                    // wider line-limit paths.
                    if (--maxLine == 0)
                        return RetLines.ToString();
                }
            }
            return RetLines.ToString();
        }

    }
}
