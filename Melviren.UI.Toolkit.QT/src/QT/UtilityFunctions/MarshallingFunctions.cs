/*
 * Copies count native ints from arrayPtr into a new managed array and, if sort is set, sorts them
 * ascending.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit.QT.UtilityFunctions
{
	internal class MarshallingFunctions
	{
		internal static int[] MarshalIntArray(int count, IntPtr arrayPtr, bool sort)
		{
			int[] intArray = new int[count];
			Marshal.Copy(arrayPtr, intArray, 0, count);

			if(sort)
				Array.Sort(intArray);

			return intArray;
		}
	}
}
