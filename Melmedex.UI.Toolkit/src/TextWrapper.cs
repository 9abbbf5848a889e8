/*
 * Breaks text into lines no wider than a pixel width by inserting '\n', measuring each candidate
 * line with FontMetrics.MeasureString in the given font. DetermineWrappedText wraps either per
 * character or per space-separated word. In the word modes, GetSubTokens cuts each word further,
 * so a break may also fall before a slash, backslash, hyphen, dot or symbol, and
 * RemoveTrailingSpaceAndAddNewLine closes each line. preText holds only the current line for
 * measuring, while newText collects the whole result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Melmedex.UI.Toolkit.Drawing;

namespace Melmedex.UI.Toolkit
{
    using Math = System.Math;
    class TextWrapper
    {
        /// <summary>
        /// A TextWrap value other than Character, Word or WordWithSplit appends nothing, so the
        /// result is an empty string.
        /// </summary>
        internal static string DetermineWrappedText(FontMetrics fontMetrics, Font font, String text, TextWrap textWrap, int allowedTextWidth)
        {
            String returnStr;
            StringBuilder newText = new StringBuilder();
            StringBuilder preText = new StringBuilder();

            if (textWrap == TextWrap.Character)
            {
                // Spaces count as ordinary characters here. If 'abc' fits but 'abcd' is wider than
                // allowedTextWidth, a newline goes before 'd' and measuring restarts from 'd'.
                foreach (char token in text)
                {
                    preText.Append(token);
                    SizeF sizeF = fontMetrics.MeasureString(preText.ToString(), font);
                    if (sizeF.Width > allowedTextWidth)
                    {
                        preText.Remove(0, preText.Length);
                        preText.Append(token);
                        newText.Append("\n");
                    }

                    newText.Append(token);
                }
            }
            else if ((textWrap == TextWrap.Word) || (textWrap == TextWrap.WordWithSplit))
            {
                // Get tokens by spaces                
                foreach (String rawWord in text.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                {
                    // Split words further into punctations
                    foreach (String token in GetSubTokens(rawWord))
                    {
                        preText.Append(token);
                        SizeF sizeF = fontMetrics.MeasureString(preText.ToString(), font);
                        // On overflow the current line is closed and this token starts the next
                        // one. In Word mode a token wider than the whole width is still appended
                        // intact.
                        if (sizeF.Width > allowedTextWidth)
                        {
                            RemoveTrailingSpaceAndAddNewLine(newText);
                            preText.Remove(0, preText.Length);
                            preText.Append(token);
                            if (textWrap == TextWrap.WordWithSplit)
                            {
                                sizeF = fontMetrics.MeasureString(token, font);
                                // Split the word by character when width exceeds
                                if (sizeF.Width > allowedTextWidth)
                                {
                                    preText.Remove(0, preText.Length);
                                    // Estimates characters per line from the width ratio, minus
                                    // one. A 20-character token measuring 200 with width 100 gives
                                    // 2000 / 200.5 = 9.97, truncated to 9 and then 8, so the
                                    // chunks are 8, 8 and 4. The floor of 1 below keeps the loop
                                    // advancing.
                                    int chunkSize = ((int)(token.Length * allowedTextWidth / ((int)sizeF.Width + 0.5f))) - 1;
                                    if (chunkSize < 1) chunkSize = 1;
                                    for (int index = 0; index < token.Length; index += chunkSize)
                                    {
                                        int subChunk = Math.Min(token.Length - index, chunkSize);
                                        String chunk = token.Substring(index, subChunk);
                                        newText.Append(chunk);
                                        // Full chunks end with a newline; only a shorter last
                                        // chunk stays in preText, so the next word can share its
                                        // line.
                                        if (subChunk == chunkSize)
                                            newText.Append("\n");
                                        else
                                        {
                                            preText.Append(chunk);
                                        }
                                    }
                                }
                                else
                                {
                                    newText.Append(token);
                                }
                            }
                            else
                            {
                                newText.Append(token);
                            }
                        }
                        else
                        {
                            newText.Append(token);
                        }
                    }

                    // Add space if not empty
                    if (preText.Length != 0)
                    {
                        // The space goes into both builders so later measurements include it. An
                        // empty preText means the line just ended, so no space starts the next
                        // line.
                        newText.Append(" ");
                        preText.Append(" ");
                    }
                }
            }

            // Remove trailing space or new line
            if (newText.Length > 0)
            {
                char last = newText[newText.Length - 1];
                if ((last == ' ') || (last == '\n'))
                {
                    newText.Remove(newText.Length - 1, 1);
                }
            }

            returnStr = newText.ToString();

            return returnStr;
        }

        /// <summary>
        /// Each piece begins at a character that is not a letter, digit or punctuation, or is '/',
        /// '\\', '-' or '.'; such a character opens a new piece. 'path/to-file.txt' gives 'path',
        /// '/to', '-file', '.txt', while 'hello,' stays whole.
        /// </summary>
        private static String[] GetSubTokens(String token)
        {
            List<String> subTokens = new List<string>(8);

            StringBuilder sb = new StringBuilder();
            foreach (char c in token)
            {
                if (char.IsLetterOrDigit(c) ||
                    (char.IsPunctuation(c) && (c != '/') && (c != '\\') && (c != '-') && (c != '.')))
                    sb.Append(c, 1);
                else
                {
                    if (sb.Length > 0)
                    {
                        subTokens.Add(sb.ToString());
                        sb.Remove(0, sb.Length);
                    }
                    sb.Append(c, 1);
                }
            }

            if (sb.Length > 0)
                subTokens.Add(sb.ToString());

            return subTokens.ToArray();
        }

        private static void RemoveTrailingSpaceAndAddNewLine(StringBuilder newText)
        {
            if (newText.Length != 0)
            {
                if (newText[newText.Length - 1] == ' ')
                    newText.Remove(newText.Length - 1, 1);
                newText.Append("\n");
            }
        }
    }
}
