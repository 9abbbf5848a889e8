/*
 * Builds and splits layout names of the form Layout.SubLayout@ContextId, with an empty sub-layout
 * replaced by Default. For example, ("Main", null, "42") builds "Main.Default@42".
 */
using System;

namespace Melmedex.UI.Toolkit.WindowManager
{
	public class LayoutName
	{
		private const char SubLayoutSeparator = '.';
		private const char ContextIdSeparator = '@';

		static public string BuildFullLayoutName(string layout, string subLayout, string contextId)
		{
			if (string.IsNullOrEmpty(subLayout) == true)
			{
				subLayout = "Default";
			}

			if (string.IsNullOrEmpty(contextId) == true)
			{
				// Result format is {Layout.SubLayout}
				return layout + SubLayoutSeparator + subLayout;
			}
			else
			{
				// Result format is {Layout.SubLayout@ContextId}
				return layout + SubLayoutSeparator + subLayout + ContextIdSeparator + contextId;
			}
		}

		static public void Parse(string fullLayoutName, out string layoutName, out string subLayoutName, out string contextId)
		{
			layoutName = fullLayoutName;
			subLayoutName = string.Empty;
			contextId = string.Empty;

			// Splits at the first '.' only when it is past index 0. With no '.' and no '@', the
			// whole string is the layout name and the other two parts stay empty.
			int x = fullLayoutName.IndexOf(SubLayoutSeparator);
			if (x > 0)
			{
				layoutName = fullLayoutName.Substring(0, x);
				fullLayoutName = fullLayoutName.Substring(x + 1);
				subLayoutName = fullLayoutName;
			}

			// The context id follows the last '@' of the remainder; for example, "Main.Default@42"
			// gives Main, Default and 42.
			x = fullLayoutName.LastIndexOf(ContextIdSeparator);
			if (x > 0)
			{
				subLayoutName = fullLayoutName.Substring(0, x);
				contextId = fullLayoutName.Substring(x + 1);
			}
		}

		static internal string BuildSubLayoutName(string subLayout, string contextId)
		{
			if (string.IsNullOrEmpty(subLayout) == true)
			{
				subLayout = "Default";
			}

			if (string.IsNullOrEmpty(contextId) == true)
			{
				// Result format is {SubLayout}
				return subLayout;
			}
			else
			{
				// Result format is {SubLayout@ContextId}
				return subLayout + ContextIdSeparator + contextId;
			}
		}

		static internal bool HasContextId(string subLayoutName)
		{
			// Any '@' counts, even at index 0, and a null name throws.
			return subLayoutName.IndexOf(ContextIdSeparator) >= 0;
		}
	}
}
