/*
 * Wraps a COM color list created from the class GUID. Add appends a Color by value, and Size and
 * Item read the list back using unsigned counts and indexes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using LormeLix;


namespace Melmedex.UI.Graphics
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [Guid("28d4e497-2a28-4033-ae28-cb5ea82d01d6")]
    [ClassInterface(ClassInterfaceType.None)]
    public class _ColorListClass : IColorList
    {

        /// <summary>
        /// The Color struct crosses by value, so later changes to the caller's copy do not reach
        /// the list.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern void Add([In] Color color);
       [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern uint Size();
       [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), PreserveSig]
        public virtual extern Color Item([In] uint p_idx);
    }
}
