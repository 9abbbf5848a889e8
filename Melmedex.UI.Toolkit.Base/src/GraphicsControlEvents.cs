/*
 * Groups delegate types that native code can call back through, each marshalled with the C calling
 * convention. Controls, images and z-order lists cross the boundary as raw IntPtr values.
 */
using System;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Toolkit
{
	public class GraphicsControlEvents
	{
		public GraphicsControlEvents()
		{
		}

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RefreshControlImage(IntPtr pCtrl, int x, int y, IntPtr pImage);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RefreshZOrder(IntPtr pZOrderList);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void RegisterControl(IntPtr pCtrl);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void UnregisterControl(IntPtr pCtrl);
    }
}
