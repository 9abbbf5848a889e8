/*
 * Declares the native entry points for a buffer-format object that the GLControl constructor
 * accepts through its qglformat pointer. A caller creates the object, turns buffers on with the
 * Set flag calls, picks bit or sample counts with the size setters, and reads the state back with
 * the Has and size getters. Every call after creation takes that same pointer as p. No managed
 * state is kept here, so the caller alone tracks the pointer's lifetime and deletes it once it is
 * no longer used.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using static Melmedex.UI.Toolkit.QTC.DisposableObject;
using Microsoft.Win32.SafeHandles;

namespace Melmedex.UI.Toolkit.QTC
{
   /// <summary>
   /// Thin set of entry points over a native pixel-format object; instances are created with
   /// new_melviren_qt_GLFormat and must be released with delete_melviren_qt_GLFormat.
   /// </summary>
   public class GLFormat
   {
      /// <summary>
      /// ExactSpelling makes the runtime bind to this exact export name without probing A or W
      /// suffixed variants. No call in this class passes a string, so CharSet.Unicode has no effect
      /// on any of them. The returned pointer is the p that every other entry point here expects.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern System.IntPtr new_melviren_qt_GLFormat();

      /// <summary>
      /// After this call the pointer no longer refers to a live object. Any Has, size or Set call
      /// made with it afterwards reaches freed native memory, so deletion must come after the last
      /// use.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void delete_melviren_qt_GLFormat(System.IntPtr p);

      /// <summary>
      /// Boolean results are marshalled as a single unsigned byte because the native side returns a
      /// one-byte bool; the default four-byte Win32 BOOL would read stray bytes.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasAccum(System.IntPtr p);

      /// <summary>
      /// The getters return U1 while the setters take I1. For a bool both marshal false as 0 and
      /// true as 1, so a value written by SetAlpha and read back here keeps its meaning.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasAlpha(System.IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasDepth(System.IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasDouble(System.IntPtr p);

      /// <summary>
      /// Reports whether multisampling is on. It pairs with SamplesPerPixel, whose count is only
      /// relevant when this returns true.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasSample(System.IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasStereo(System.IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasStencil(System.IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasRGBA(System.IntPtr p);

      /// <summary>
      /// Like the other Has calls, this reads the flag stored on this object, whichever Set call
      /// last wrote it.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      [return: MarshalAs(UnmanagedType.U1)]
      public static extern bool melviren_qt_GLFormat_HasDirectRendering(System.IntPtr p);

      /// <summary>
      /// The size getters return bit counts or sample counts as plain ints; they describe the
      /// requested format and only matter when the matching Has flag is set.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_GLFormat_AccumSize(System.IntPtr p);

      /// <summary>
      /// Reads the alpha bit count stored by SetAlphaSize. It is read independently of HasAlpha, so
      /// a nonzero count can come back even while the alpha flag is off.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_GLFormat_AlphaSize(System.IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_GLFormat_DepthSize(System.IntPtr p);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_GLFormat_StencilSize(System.IntPtr p);

      /// <summary>
      /// Reads the count last written by SetSamplesPerPixel on this object.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern int melviren_qt_GLFormat_SamplesPerPixel(System.IntPtr p);

      /// <summary>
      /// Boolean arguments are marshalled as one signed byte to match the native one-byte bool
      /// rather than a four-byte BOOL.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetAccum(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      /// <summary>
      /// The flag and its size are separate calls. For an alpha channel of 8 bits, a caller issues
      /// SetAlpha(p, true) and SetAlphaSize(p, 8).
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetAlpha(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetDepth(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      /// <summary>
      /// Turning this on is what gives GLControl_SwapBuffers a back buffer to present. With it off,
      /// SwapBuffers has nothing to present.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetDouble(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      /// <summary>
      /// Enables multisampling. The count itself comes from SetSamplesPerPixel.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetSample(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetStereo(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetStencil(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetRGBA(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      /// <summary>
      /// This flag has no matching size call, unlike alpha, depth, stencil and accumulation.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetDirectRendering(System.IntPtr p, [MarshalAs(UnmanagedType.I1)] bool b);

      /// <summary>
      /// Setting a size is separate from enabling the buffer; the matching Set flag call is still
      /// needed for the buffer to be requested.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetAccumSize(System.IntPtr p, int s);

      /// <summary>
      /// The managed side does no range check. A negative or zero s reaches native code unchanged,
      /// and any validation happens there.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetAlphaSize(System.IntPtr p, int s);

      /// <summary>
      /// The depth bit count takes effect together with SetDepth(p, true). A call such as
      /// SetDepthSize(p, 24) only records 24 as the size.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetDepthSize(System.IntPtr p, int s);

      /// <summary>
      /// Like the depth pair, the stencil count matters only once SetStencil enables the buffer, so
      /// both calls are needed to request one.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetStencilSize(System.IntPtr p, int s);

      /// <summary>
      /// Samples per pixel only take effect together with SetSample enabling multisampling.
      /// </summary>
      [DllImport("Melviren.QT.dll", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
      public static extern void melviren_qt_GLFormat_SetSamplesPerPixel(System.IntPtr p, int s);
   }
}
