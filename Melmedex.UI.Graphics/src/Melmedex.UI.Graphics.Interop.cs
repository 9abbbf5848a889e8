/*
 * Declares managed bindings for a native COM graphics library: two creatable classes for
 * continuous and discrete chart axes, interfaces for a three-coordinate plotted variable and for a
 * viewport, and the enums and plain structs passed across those calls. Every method carries
 * PreserveSig and InternalCall, so the runtime forwards each call through the native object's
 * vtable and returns the native result unchanged, without turning failure codes into exceptions.
 * The axis and variable types share a node surface (handle, delete, touch, lighting, enabled
 * state, colors, layer, identifier), which they declare first and then follow with their own
 * setters. No managed state is kept; all state lives in the native objects.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Melmedex.UI.Graphics {

/// <summary>
/// With ComImport and this Guid, `new _AxisContinuousClass()` creates the native object by class
/// id. ClassInterfaceType.None generates no class interface, so callers reach the object through
/// IAxisContinuous, IAxis and INode.
/// </summary>
[ComImport()]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("35EF4FB0-DE65-4758-8ED5-4C7273528ED9")]
public class _AxisContinuousClass : IAxisContinuous, IAxis, INode
{
    /// <summary>
    /// Gets an interface pointer from the native object and hands it to the caller as HandleT.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern HandleT Handle();
    /// <summary>
    /// The I1 return means the native side answers with a single byte. The default bool marshaling
    /// reads a four-byte value and would misread it.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool Delete([In] [MarshalAs(UnmanagedType.Interface)] INode p_node);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void Touch();
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetLighting([In][MarshalAs(UnmanagedType.I1)] bool light);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetEnabled([In][MarshalAs(UnmanagedType.I1)] bool enabled);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetBGColor([In][MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetFGColor([In][MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
    /// <summary>
    /// Both colors are passed by value with Color's default marshaling, because no MarshalAs is
    /// given.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetLayer([In] int p_layer);
    /// <summary>
    /// The managed string is converted to a BSTR for the duration of the call.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetIdentifier([In][MarshalAs(UnmanagedType.BStr)] string p_id);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string p_title);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetAutoScale([In][MarshalAs(UnmanagedType.I1)] bool p_scale);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetShowGrid([In][MarshalAs(UnmanagedType.I1)] bool p_grid);
    /// <summary>
    /// On this continuous axis the range is a pair of doubles. The discrete axis below takes
    /// unsigned integers instead.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetRange([In] double p_min, [In] double p_max);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetUsability([In][MarshalAs(UnmanagedType.I1)] bool p_usability);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetLogrithmic([In][MarshalAs(UnmanagedType.I1)] bool p_logrithmic);
}

/// <summary>
/// Set up like the continuous axis class and sharing its node and axis members. The range here is
/// unsigned integers, and labels and a label offset replace the logarithmic switch.
/// </summary>
[ComImport()]
[TypeLibType(TypeLibTypeFlags.FCanCreate)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("9C0E0775-843E-4A58-ADC6-2C0E3E2A63C0")]
public class _AxisDiscreteClass : IAxisDiscrete, IAxis, INode
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    public virtual extern HandleT Handle();
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool Delete([In] [MarshalAs(UnmanagedType.Interface)] INode p_node);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void Touch();
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetLighting([In][MarshalAs(UnmanagedType.I1)] bool light);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetEnabled([In][MarshalAs(UnmanagedType.I1)] bool enabled);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetBGColor([In][MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    public virtual extern bool SetFGColor([In][MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetTextColor([In] Color p_text, [In] Color p_shadow);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetLayer([In] int p_layer);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetIdentifier([In][MarshalAs(UnmanagedType.BStr)] string p_id);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string p_title);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetAutoScale([In][MarshalAs(UnmanagedType.I1)] bool p_scale);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetShowGrid([In][MarshalAs(UnmanagedType.I1)] bool p_grid);
    /// <summary>
    /// Receives an IVariableInfo and an IVariableDataIter from Melviren.TabularData as COM
    /// interface pointers. IVariableXYZ's SetVariableDataX/Y/Z methods take the same pair.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetLabels([In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);
    /// <summary>
    /// Because the bounds are uint, negative values cannot be expressed. Casting a negative int to
    /// uint wraps it to a large value.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetRange([In] uint p_min, [In] uint p_max);
    /// <summary>
    /// The offset crosses as a 32-bit float, not a double.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    public virtual extern void SetLabelOffset([In] float p_offset);
}

/// <summary>
/// For an IUnknown-based interface, declaration order defines vtable slot order. .NET interop does
/// not lay base-interface methods into a derived interface's vtable, so the inherited node and
/// variable members are declared again here, ahead of the new ones. Inserting, removing or
/// reordering any line shifts every later slot.
/// </summary>
[ComImport()]
[Guid("58A614C0-0B6D-4FDF-A917-67F45DFD30D5")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IVariableXYZ : IVariableXY, IVariableBase, INode
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    HandleT Handle();
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    bool Delete([In] [MarshalAs(UnmanagedType.Interface)] INode p_node);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void Touch();
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    bool SetLighting([In][MarshalAs(UnmanagedType.I1)] bool light);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    bool SetEnabled([In][MarshalAs(UnmanagedType.I1)] bool enabled);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    bool SetBGColor([In][MarshalAs(UnmanagedType.Interface)] IColorList p_bg);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.I1)]
    bool SetFGColor([In][MarshalAs(UnmanagedType.Interface)] IColorList p_fg);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetTextColor([In] Color p_text, [In] Color p_shadow);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetLayer([In] int p_layer);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetIdentifier([In][MarshalAs(UnmanagedType.BStr)] string p_id);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetTitle([In][MarshalAs(UnmanagedType.BStr)] string title);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetLegend([In][MarshalAs(UnmanagedType.I1)] bool p_show);
    /// <summary>
    /// Returns the native render-style object as an IRenderStyle interface pointer.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IRenderStyle Style();
    /// <summary>
    /// The VariableStyle value crosses as its underlying int, e.g. VariableStyleSpline as 2.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetVariableStyle([In] VariableStyle p_style);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetAutoBounds([In][MarshalAs(UnmanagedType.I1)] bool p_auto);
    /// <summary>
    /// Each Vector3 is passed by value as three consecutive floats, 12 bytes per bound.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetBounds([In] Vector3 p_min, [In] Vector3 p_max);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetEnableFilterBounds([In][MarshalAs(UnmanagedType.I1)] bool p_auto);
    /// <summary>
    /// Takes the same min/max Vector3 shape as SetBounds. A separate boolean setter,
    /// SetEnableFilterBounds, precedes it.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetFilterBounds([In] Vector3 p_min, [In] Vector3 p_max);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetOrder([In] int p_order);
    /// <summary>
    /// X, Y and Z each get their own info and iterator pair through three separate calls.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetVariableDataX([In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetVariableDataY([In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetVariableDataZ([In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableInfo p_info, [In][MarshalAs(UnmanagedType.Interface)] Melviren.TabularData.IVariableDataIter p_iter);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetTesselate([In][MarshalAs(UnmanagedType.I1)] bool p_tesselate);
}

/// <summary>
/// Does not derive from INode, so its vtable holds only these five methods, in this order.
/// </summary>
[ComImport()]
[Guid("96CBFA83-8777-4C0F-BC19-CFCAA0D5F108")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IViewport
{
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetSize([In] float p_width, [In] float p_height);
    /// <summary>
    /// The argument order is left, right, bottom, top, not left, top, right, bottom. Arguments
    /// swapped by position reach the native side unchanged.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetMargin([In] float left, [In] float right, [In] float bottom, [In] float top);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetAlignment([In] AlignmentFlag align);
    /// <summary>
    /// Takes a RelativePosFlag value, which may combine several relative bits.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetRelativePos([In] RelativePosFlag p_relative);
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    void SetIdentifier([In][MarshalAs(UnmanagedType.BStr)] string p_id);
}

/// <summary>
/// Explicit values pin each format to the integer sent across the interface.
/// </summary>
public enum ImageFormat : int
{
    PNG = 0,
    JPG = 1,
    BMP = 2
}

/// <summary>
/// A struct holding one int has the same layout as a bare int.
/// </summary>
public struct Key
{
    public int key;
}

public enum LegendStyle : int
{
    Horizontal = 0,
    Vertical = 1
}

/// <summary>
/// Values run consecutively from 0 to 11. Renumbering any member changes what the native side
/// receives.
/// </summary>
public enum LineStyle : int
{
    LineNone = 0,
    LineSolid = 1,
    LineDense = 2,
    LineMedium = 3,
    LineSparse = 4,
    LineDashShort = 5,
    LineDashMedium = 6,
    LineDashLong = 7,
    LineDashDot = 8,
    LineDashDotDot = 9,
    LineDashDashDot = 10,
    LineGradient = 11
}

/// <summary>
/// Values are consecutive, not powers of two, so each value names exactly one modifier. OR-ing
/// ModifierCtrl (1) with ModifierAlt (2) gives 3, which is ModifierShift.
/// </summary>
public enum Modifier : int
{
    ModifierNone = 0,
    ModifierCtrl = 1,
    ModifierAlt = 2,
    ModifierShift = 3
}

/// <summary>
/// Like Modifier, these are consecutive values meant to be used one at a time.
/// </summary>
public enum MouseButton : int
{
    MouseNone = 0,
    MouseLeft = 1,
    MouseMiddle = 2,
    MouseRight = 3
}

/// <summary>
/// Coordinates are unsigned 32-bit values, so a position cannot be negative.
/// </summary>
public struct Pos
{
    public uint x;
    public uint y;
}

/// <summary>
/// Default sequential layout places pos before size, giving four consecutive uints (x, y, width,
/// height) and 16 bytes in all.
/// </summary>
public struct Rect
{
    public Pos pos;
    public Size size;
}

/// <summary>
/// Every Absolute member equals 0, so naming one adds nothing to a combined value. An edge counts
/// as absolute exactly when its relative bit is clear.
/// </summary>
public enum RelativePosFlag : int
{
    AbsoluteLeft = 0,
    AbsoluteRight = 0,
    AbsoluteTop = 0,
    AbsoluteBottom = 0,
    AbsoluteWidth = 0,
    AbsoluteHeight = 0,
    /// <summary>
    /// The relative values are distinct powers of two and can be OR-ed, e.g. RelativeLeft |
    /// RelativeWidth = 1 | 32 = 33.
    /// </summary>
    RelativeLeft = 1,
    RelativeRight = 2,
    RelativeTop = 4,
    RelativeBottom = 8,
    /// <summary>
    /// The relative bits jump from 8 to 32, so 16 is not assigned to any member.
    /// </summary>
    RelativeWidth = 32,
    RelativeHeight = 64
}

/// <summary>
/// Width and height are unsigned 32-bit values. Rect embeds this struct after Pos.
/// </summary>
public struct Size
{
    public uint width;
    public uint height;
}

/// <summary>
/// Symbol shapes numbered 0 to 12 in sequence, with SymbolNone as 0.
/// </summary>
public enum SymbolStyle : int
{
    SymbolNone = 0,
    SymbolEllipse = 1,
    SymbolRect = 2,
    SymbolDiamond = 3,
    SymbolHexagon = 4,
    SymbolTriangle = 5,
    SymbolDTriangle = 6,
    SymbolUTriangle = 7,
    SymbolLTriangle = 8,
    SymbolRTriangle = 9,
    SymbolCross = 10,
    SymbolXCross = 11,
    SymbolStar = 12
}

/// <summary>
/// This is the type SetVariableStyle takes. VariableStyleNone is 0, and the drawing modes follow
/// from 1 to 4.
/// </summary>
public enum VariableStyle : int
{
    VariableStyleNone = 0,
    VariableStyleLine = 1,
    VariableStyleSpline = 2,
    VariableStyleBar = 3,
    VariableStyleStep = 4
}

/// <summary>
/// Three floats in x, y, z order, the layout SetBounds and SetFilterBounds pass by value.
/// </summary>
public struct Vector3
{
    public float x;
    public float y;
    public float z;
}

/// <summary>
/// Each axis takes a pair of values, even for the positive direction and odd for the negative, e.g.
/// Y gives ViewpointPosY = 2 and ViewpointNegY = 3. ViewpointISO (6) and ViewpointFit (7) come
/// after the three pairs.
/// </summary>
public enum Viewpoint : int
{
    ViewpointPosX = 0,
    ViewpointNegX = 1,
    ViewpointPosY = 2,
    ViewpointNegY = 3,
    ViewpointPosZ = 4,
    ViewpointNegZ = 5,
    ViewpointISO = 6,
    ViewpointFit = 7
}
}
