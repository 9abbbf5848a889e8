using System;
using System.Collections.Generic;

namespace Melmedex.UI.Graphics
{
    /// <summary>
    /// Static helpers that build the interop value types and colour lists passed to the native
    /// graphics objects.
    /// </summary>
    public class Construct
    {
  ///<summary>
  /// Constructs the Point structure using the x and y coordinate.
  ///</summary>
  ///<param name="x"> The x coordinate of the pos </param>
  ///<param name = "y" > The y coordinate of the pos</param>
  public static Pos Pos(UInt32 x,UInt32 y)
  {
    return new Pos { x=x, y=y };
  }

  ///<summary>
  /// Creates a Size.
  ///</summary>
  ///<param name="width"> a UInt32 containing the width of the size </param>
  ///<param name="height"> a UInt32 containing the height of the size </param>
  public static Size Size(UInt32 width,UInt32 height)
  {
    return new Size { width=width, height=height };
  }

  ///<summary>
  /// Creates a rectangle.
  ///</summary>
  ///<param name="pos"> the position of the rectangle </param>
  ///<param name="size"> the size of the rectangle </param>
  public static Rect Rect(Pos pos,Size size)
  {
    return new Rect { pos=pos, size=size };
  }

  /// <summary>
  /// Constructs a Key containing an integer value.
  /// </summary>
  public static Key Key(Int32 key)
  {
    return new Key { key = key };
  }

  ///<summary>
  /// Creates a colour.
  ///</summary>
  ///<param name="red"> a byte containing the value of the red component </param>
  ///<param name="green"> a byte containing the value of the green component </param>
  ///<param name="blue"> a byte containing the value of the blue component </param>
  ///<param name="alpha"> a byte containing the value of the alpha component </param>
  public static Color Color(byte red,byte green,byte blue,byte alpha)
  {
    // Every component is kept exactly as given; no premultiplication or clamping is applied.
    return new Color { r=red, g=green, b=blue, a=alpha };
  }

  ///<summary>
  /// Constructs a Colour from a uint containing the red, green, blue and alpha values as (RR,GG,BB,AA).
  ///</summary>
  ///<param name="colour"> is a uint of the form (RR,GG,BB,AA) </param>
  public static Color Color(uint colour)
  {
    var col = new Color();
    // The shift brings each byte into the low eight bits and the mask drops the bytes above it.
    col.r = (byte) ((colour >> 24) & 0xFF);
    col.g = (byte) ((colour >> 16) & 0xFF);
    col.b = (byte) ((colour >> 8) & 0xFF);
    col.a = (byte) ((colour >> 0) & 0xFF);

    return col;
  }

  ///<summary>
  /// Constructs a Colour from an Melmedex.Utilities.Color.
  ///</summary>
  ///<param name="colour"> is an Melmedex.Utilities.Color </param>
  public static Color Color(Utilities.Color colour)
  {
    var col = new Color();
    col.r = colour.Red;
    col.g = colour.Green;
    col.b = colour.Blue;
    col.a = colour.Alpha;

    return col;
  }
  /// <summary>
  /// Produces an automation IColorList from an IEnumerable of Color.
  /// </summary>
  public static IColorList ColorList(IEnumerable<Color> p_cols)
  {
    IColorList colList = new ColorList();
    // A null sequence makes foreach throw NullReferenceException before any colour is added.
    foreach (Color col in p_cols)
      colList.Add(col);
    return colList;
  }
  /// <summary>
  /// Produces an automation IColorList from an IEnumerable<uint>.
  /// </summary>
  public static IColorList ColorList(IEnumerable<uint> p_cols)
  {
    IColorList colList = new ColorList();
    // Each uint is unpacked with the RGBA byte order of Color(uint).
    foreach (uint col in p_cols)
      colList.Add(Color(col));
    return colList;
  }
  /// <summary>
  /// Produces an automation IColorList from a single colour.
  /// </summary>
  public static IColorList ColorList(Color col)
  {
    return ColorList(new Color[] { col });
  }
  /// <summary>
  /// Produces an automation IColorList from two colours.
  /// </summary>
  public static IColorList ColorList(Color col1, Color col2)
  {
    return ColorList(new Color[] { col1, col2 });
  }
  /// <summary>
  /// Produces an automation IColorList from three colours.
  /// </summary>
  public static IColorList ColorList(Color col1, Color col2, Color col3)
  {
    return ColorList(new Color[] { col1, col2, col3 });
  }
  /// <summary>
  /// Produces an automation IColorList from an IEnumerable<Melmedex.Utilities.Color>.
  /// </summary>
  public static IColorList ColorList(IEnumerable<Utilities.Color> p_cols)
  {
    IColorList colList = new ColorList();
    foreach (Utilities.Color col in p_cols)
      colList.Add(Color(col));
    return colList;
  }

  ///<summary>
  /// Creates an opaque colour.
  ///</summary>
  ///<param name="red"> a byte containing the value of the red component </param>
  ///<param name="green"> a byte containing the value of the green component </param>
  ///<param name="blue"> a byte containing the value of the blue component </param>
  public static Color Color(byte red, byte green, byte blue)
  {
    // Alpha 255 makes the colour fully opaque.
    return Color(red, green, blue, 255);
  }

  ///<summary>
  /// Constructs 3 dimensional vector.
  ///</summary>
  ///<param name="i"> The x component of the Vector </param>
  ///<param name = "j" > The y component of the Vector</param>
  ///<param name = "k" > The z component of the Vector</param>
  public static Vector3 Vector3(float i, float j, float k)
  {
    return new Vector3 { x = i, y = j, z = k };
  }
    }
}
