using System;
using System.Runtime.InteropServices.ComTypes;

namespace Melmedex.UI.Graphics
{
/// <summary>
/// Values are bit flags and may be combined with OR; horizontal flags use the low nibble and
/// vertical flags start at 0x20.
/// </summary>
public enum AlignmentFlag : int
{
  AlignLeft = 0x1, // Aligns the range with the left edge of a storage block
  AlignRight = 0x2, // Aligns the range with the right edge of a storage block
  AlignHCenter = 0x4, // Aligns the range with the central x-coordinate of a storage block
  AlignJustify = 0x8, // Expands the range so that it covers the whole of a storage block
  AlignTop = 0x20, // Aligns the range with the top edge of a storage block
  AlignBottom = 0x40, // Aligns the range with the bottom edge of a storage block
  AlignVCenter = 0x80, // Aligns the range with the central y-coordinate of a storage block
  /// <summary>
  /// Evaluates to 0x84.
  /// </summary>
  AlignCenter = (AlignVCenter | AlignHCenter) // Aligns the range in the center of the storage block (== AlignVCenter | AlignHCenter)
};

/// <summary>
/// The fields are laid out sequentially in r, g, b, a order, one byte each, which is the order
/// Construct fills them.
/// </summary>
public struct Color
{
  public byte r;
  public byte g;
  public byte b;
  public byte a;
}

/**
* Indicates the component/vector for the visualized values
*/
public enum Comp : int 
{
  CompNone,
  CompX,
  CompY,
  CompZ
}

/**
* Defines the different ways of filling areas
*/
public enum FillStyle : int 
{
  FillNone,
  FillSolid,
  FillDense,
  FillMedium,
  FillSparse,
  FillHorizontal,
  FillVertical,
  FillCross,
  FillBDiagonal,
  FillFDiagonal,
  FillCrossDiagonal,
  FillGradient
}

/// <summary>
/// Wraps a native pointer-sized handle as an opaque value.
/// </summary>
public struct HandleT
{
public System.IntPtr value;
  };
}
