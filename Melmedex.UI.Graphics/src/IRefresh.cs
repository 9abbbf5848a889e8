/*
 * Declares a one-method COM callback interface whose Refresh takes the first slot after IUnknown;
 * IOffscreenControl.SetPainter accepts an object implementing it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;
using Melmedex.Utilities;
using Melmedex.TabularData.Interop;
using Melmedex.Units;
using Melmedex.ComponentSystem.Interop;

namespace Melmedex.UI.Graphics
{
[ComImport]
[Guid("fa4c6bb4-a795-47e7-a427-75658fe9c868")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IRefresh
{
	[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
	void Refresh();}
}
