/*
 * Splits the control paths that address nodes of a control tree by their untranslated labels. A
 * leading '/' marks an absolute path, '/' separates labels, and a backslash escapes the next
 * character so that a label can contain '/'. ParsePath takes off one label and returns the rest as
 * suffix, so ControlNode.SelectNodesByControlPath can recurse one segment at a time.
 * MakePathRelative strips the leading '/' so that the root node can resolve what follows.
 */
using System;
using Melmedex.Core.Locale;

namespace Melmedex.UI.Views.Property
{
    class ControlPathProcessor
    {
        internal static bool IsAbsolutePath(string controlPath)
        {
            controlPath = controlPath.Trim();
            // The path is trimmed first, so " /a" also counts as absolute.
            return controlPath.Length > 0 && controlPath[0] == '/';
        }

        internal static bool ParsePath(string controlPath, out string label, out string suffix)
        {
            string inputpath = controlPath;
            label = "";
            suffix = "";

            // A false result tells the caller that no segments are left, so the current node is
            // the match.
            if (controlPath.Length == 0)
            {
                return false;
            }

            bool escapeNextCharacter = false;

            // An escaped character is added to the label even when it is '/', so "a\/b/c" gives
            // the label "a/b" and the suffix "c".
            while ((controlPath.Length != 0) && (escapeNextCharacter || controlPath[0] != '/'))
            {
                if (escapeNextCharacter)
                {
                    label += controlPath[0];
                    escapeNextCharacter = false;
                }
                else
                {
                    if (controlPath[0] == '\\')
                    {
                        escapeNextCharacter = true;
                    }
                    else
                    {
                        label += controlPath[0];
                    }
                }

                controlPath = controlPath.Substring(1);
            }

            // A trailing lone backslash has nothing left to escape, so it is rejected.
            if (escapeNextCharacter)
            {
                throw new FormatException(Message.Format("Control path string '{0}' is terminated with '' escape character", inputpath));
            }

            // Terminating separator omitted
            if (controlPath.Length != 0)
            {
                // The separator is skipped, so "a/" gives the suffix "", and the next call on that
                // suffix returns false.
                suffix = controlPath.Substring(1);
            }

            return true;
        }

        internal static string MakePathRelative(string controlPath)
        {
            if (IsAbsolutePath(controlPath))
            {
                return controlPath.Substring(1);
            }

            throw new FormatException(Message.Format("control path '{0}' is not absolute as expected", controlPath));
        }
    }
}
