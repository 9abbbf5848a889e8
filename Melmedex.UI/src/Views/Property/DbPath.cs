/*
 * Parses DB path strings into an entity label and a normalized core path, which
 * ControlNode.SelectNodesByDbPath uses to turn relative targets into absolute ones. An absolute
 * path starts with '/', then an optional entity label ended by ':', then '/'. A bare "/" means all
 * instances of an entity. A relative path is kept unchanged as the core path. The rest of an
 * absolute path is normalized: '^' steps back over earlier segments, member references are rebuilt
 * through StructSpec.MakeMemberPath, and bracketed indexes are copied verbatim.
 */
using System;
using System.Collections.Generic;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Locale;

namespace Melmedex.UI.Views.Property
{
	class DbPath
	{
        private string corePath;
        private string entityLabel;
        private bool isMultipleEntityRoot;
        private bool isAbsolutePath;

        /// <summary>
        /// "/:/" parses as an absolute path with an empty entity label and an empty core path.
        /// </summary>
        internal static string SingleEntityRoot
        {
            get { return "/:/"; }
        }

        internal static string MultipleEntityRoot
        {
            get { return "/"; }
        }

        /// <summary>
        /// A '.' is prefixed unless the relative path already starts with '[', '.' or '^'. For
        /// example, "/:/" with "Name" gives "/:/.Name". The first character is read, so
        /// relativePath must not be empty.
        /// </summary>
        internal static string ExtendAbsolutePath(string absolutePath, string relativePath)
        {
            if (relativePath[0] != '[' && relativePath[0] != '.' && relativePath[0] != '^')
            {
                relativePath = "." + relativePath;
            }

            return absolutePath + relativePath;
        }

		internal DbPath(string input)
		{
			corePath = "";
			entityLabel = "";

			input = input.Trim();
			string inputStr = input;

            if (tryExpect("/", ref input))
            {
                isAbsolutePath = true;

                //
                // Special case handled by extension to Coredb expressions where they can request all instances 
                //   of an Entity, rather than specifying a particular instance
                //
                if (input.Trim() == "")
                {
                    isMultipleEntityRoot = true;
                    return;
                }

                //
                // Parse optional entity labeling
                //
                while (!tryExpect(":", ref input))
                {
                    // Every character before ':' goes into the label, so "/Inlet:/.x" gives
                    // "Inlet". Input without a ':' ends here with an exception.
                    if (input.Length == 0)
                    {
                        throw new FormatException(Message.Format("Expected ':' after '/' while parsing DB Path '{0}'", inputStr));
                    }

                    entityLabel += input[0];
                    // Doesn't handle escapes but not obvious we actually need them
                    input = input.Substring(1);
                }

                entityLabel = entityLabel.Trim();
                // The label must be followed by '/'.
                input = expect("/", input, "DB path");
            }
            else
            {
                // Relative paths are stored as the whole trimmed input, without normalizing, and
                // IsAbsolutePath stays false.
                corePath = inputStr;
                return;
            }

            // Normalize as many syntax options out into the other forms...

            if (input.Length == 0)
            {
                return;
            }

			input = input.Trim();
            // Before each segment the current core path is pushed, so each '^' pops back to the
            // path as it stood before one earlier segment. For ".a.b^.c", the stack holds "" and
            // the path after 'a', and one pop restores the path after 'a', so it resolves like
            // ".a.c".
            Stack<string> pathStack = new Stack<string>();
            while (input.Length != 0)
            {
                // ^^ indicates that we should the second from the last entry in the stack
                // down to the level the caret designates, and then append
                uint caretCount = 0;
				input = input.Trim();
                while (tryExpect("^", ref input))
                {
                    caretCount++;
                    tryExpect(".", ref input); // allow ^^. to work as ^^
                }

                // More carets than parsed segments, as in "/:/^x", cannot be resolved.
                if (caretCount > pathStack.Count)
                {
                    throw new FormatException(Message.Format("Use of '^' operator in DB path excceeds the number of object levels in the context.  Parsing '{0}'", inputStr));
                }
                else
                {
                    while (caretCount != 0)
                    {
                        corePath = pathStack.Pop();
                        caretCount--;
                    }
                }
                pathStack.Push(corePath);

                // Subtitute . for things that can be derived...
                string name, remainder, memberSuffix;
                bool isNotMember;
                // A parsed member name is appended to the core path, and the loop continues with
                // the remaining text.
                if (StructSpec.TryParseMemberPath(input, out name, out remainder, out isNotMember, out memberSuffix))
                {
                    if (!isNotMember)
                    {
                        corePath = StructSpec.MakeMemberPath(corePath, name);
                        input = remainder;
                        continue;
                    }
                }

                if (!isNotMember)
                {
                    if (input[0] == '[')
                    {
                        // The first ']' ends the index, and the text between the brackets is
                        // copied without being parsed.
                        int index = input.IndexOf(']');
                        if (index == -1)
                        {
                           throw new FormatException(string.Format("Unable to process '{0}' DB Path - expecting ]", inputStr));
                        }

                        corePath += input.Substring(0, index + 1);
                        input = input.Substring(index + 1);
                        continue;
                    }
                }

                if (!isNotMember)
                {
                    throw new FormatException(Message.Format("Syntax error in DB Path.  Expecting member reference, array item reference or dictionary item reference.  Successfully parsed to '{0}' with problem parsing '{1}'.  Original string '{2}'", corePath, input, inputStr));
                }

                throw new FormatException(Message.Format("Syntax error in DB Path.  Expecting member reference, array item reference or dictionary item reference.  Successfully parsed to '{0}' with problem parsing '{1}'.  Original string '{2}'", corePath, input, inputStr));
            }
		}

        internal string CorePath
		{
			get
			{
                return corePath;
            }
        }

		internal string EntityLabel
		{
			get
        {
				return entityLabel;
        }
        }

        internal bool IsMultipleEntityRoot
        {
            get
            {
                return isMultipleEntityRoot;
            }
        }

        internal bool IsAbsolutePath
        {
            get
            {
                return isAbsolutePath;
            }
        }

        /// <summary>
        /// The stream is trimmed at both ends and written back through ref even when the token does
        /// not match.
        /// </summary>
        static bool tryExpect(string token, ref string stream)
        {
            stream = stream.Trim();
            if (stream.StartsWith(token))
            {
                stream = stream.Substring(token.Length);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the input after the token, or throws with the text where the match failed.
        /// </summary>
        static string expect(string token, string input, string formatName)
        {
            if (tryExpect(token, ref input))
            {
                return input;
            }

            throw new FormatException(Message.Format("Expected {0} while parsing {1} at '{2}'",
                token, formatName, input));
        }

		/// <summary>
		/// For "Inlet" this gives "/Inlet:/". An empty label gives "/:/", the same as
		/// SingleEntityRoot.
		/// </summary>
		internal static string GetLabelledEntityRoot(string label)
        {
			return String.Format("/{0}:/", label);
		}
	}
}
