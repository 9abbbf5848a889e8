using System;
using Melmedex.UI.Toolkit;

namespace Melmedex.UI.Toolkit.QT.UtilityFunctions
{
	/// <summary>
	/// Converts alignments to Qt by value (the Qt members are the same flags, and a toolkit value can
	/// carry several names) and back by member name, so each Qt member must have the same name in the
	/// toolkit enum. Enum.Parse throws on a name that exists in only one of them.
	/// </summary>
	internal class AlignmentFunctions
	{
		internal static Alignment ConvertMelvirenAlignmentToQtAlignment(Melmedex.UI.Toolkit.Alignment melvirenAlign)
		{
			return (Alignment)melvirenAlign;
		}

		internal static Melmedex.UI.Toolkit.Alignment ConvertQtAlignmentToMelvirenAlignment(Alignment qtAlign)
		{
			return (Melmedex.UI.Toolkit.Alignment)Enum.Parse(typeof(Melmedex.UI.Toolkit.Alignment), qtAlign.ToString(), false);
		}

		internal static Melmedex.UI.Toolkit.Alignment ConvertQtAlignmentToMelvirenAlignment(int qtAlign)
		{
			// Integer values from the native side are cast first and then converted by name. A
			// combination of flags turns into a comma-separated name list before it is parsed.
			return ConvertQtAlignmentToMelvirenAlignment((Alignment)qtAlign);
		}

		internal static HorizontalAlignment ConvertMelvirenHorizontalAlignmentToQtHorizontalAlignment(Melmedex.UI.Toolkit.HorizontalAlignment melvirenAlign)
		{
			return (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), melvirenAlign.ToString(), false);
		}

		internal static Melmedex.UI.Toolkit.HorizontalAlignment ConvertQtHorizontalAlignmentToMelvirenHorizontalAlignment(HorizontalAlignment qtAlign)
		{
			return (Melmedex.UI.Toolkit.HorizontalAlignment)Enum.Parse(typeof(Melmedex.UI.Toolkit.HorizontalAlignment), qtAlign.ToString(), false);
		}

		internal static Melmedex.UI.Toolkit.HorizontalAlignment ConvertQtHorizontalAlignmentToMelvirenHorizontalAlignment(int qtAlign)
		{
			return ConvertQtHorizontalAlignmentToMelvirenHorizontalAlignment((HorizontalAlignment)qtAlign);
		}
	}
}
