/*
 * Wraps a single value of a built-in comparable, convertible type so it can stand in where TPrim
 * is expected. The static constructor fills MinValue and MaxValue for each closed type through
 * reflection, with special cases for double, float and bool. Instances convert implicitly back to
 * TPrim and explicitly from it, and comparison, equality and every IConvertible member forward to
 * the wrapped value.
 */
using System;
using System.Globalization;
using System.Reflection;

namespace Melmedex.Utilities
{
  // This class wraps around System.Type types so that we can use operator overloading in Quantities and other numeric aware classes.
  public class Primitive<TPrim> : IComparable, IComparable<TPrim>, IEquatable<TPrim>, IConvertible
    where TPrim : IComparable, IConvertible, IComparable<TPrim>, IEquatable<TPrim>
  {
    /// <summary>
    /// Set once per TPrim by the static constructor, not by initializers.
    /// </summary>
    public static readonly TPrim MinValue;
    public static readonly TPrim MaxValue;
    public readonly TPrim Value;

    static Primitive()
    {
      object min_value, max_value;
      // Floating types use the negated maximum as the lower bound, so the minimum for double is
      // about -1.797E+308, not the smallest positive value.
      if (typeof(TPrim) == typeof(double))
      {
        double double_max_value = Double.MaxValue;
        min_value = -double_max_value;
        max_value = double_max_value;
      }
      else if (typeof(TPrim) == typeof(float))
      {
        float float_max_value = Single.MaxValue;
        min_value = -float_max_value;
        max_value = float_max_value;
      }
      else if (typeof(TPrim) == typeof(bool))
      {
        // bool has no MinValue or MaxValue fields, so false and true serve as the bounds.
        min_value = false;
        max_value = true;
      }
      else
      {
        // Relies on TPrim having public static MinValue and MaxValue fields, as int, long and
        // decimal do.
        min_value = typeof(TPrim).InvokeMember("MinValue", BindingFlags.GetField, null, null, new object[] { });
        max_value = typeof(TPrim).InvokeMember("MaxValue", BindingFlags.GetField, null, null, new object[] { });
      }

      // The boxed bounds are stored into this closed type's static fields by name through
      // reflection.
      typeof(Primitive<TPrim>).InvokeMember("MinValue", BindingFlags.SetField, null, null, new object[] { min_value });
      typeof(Primitive<TPrim>).InvokeMember("MaxValue", BindingFlags.SetField, null, null, new object[] { max_value });
    }

    //Initialization
    public Primitive(TPrim value)
    {
      this.Value = value;
    }

    public Primitive(string value)
    {
      // Parses with the invariant culture, so "1.5" reads as one and a half under any locale; text
      // that TPrim cannot parse makes Convert.ChangeType throw.
      this.Value = (TPrim)Convert.ChangeType(value, typeof(TPrim), System.Globalization.CultureInfo.InvariantCulture);
    }

    public int CompareTo(object other)
    {
      // The argument goes straight to TPrim's CompareTo, so for built-in types it must be a boxed
      // TPrim or null; a Primitive wrapper is not unwrapped.
      return this.Value.CompareTo(other);
    }

    public int CompareTo(TPrim other)
    {
      return this.Value.CompareTo(other);
    }

    //Comparison
    public bool Equals(TPrim other)
    {
      return this.Value.Equals(other);
    }

    public sealed override string ToString()
    {
      return this.Value.ToString();
    }

    public static implicit operator TPrim(Primitive<TPrim> prim)
    {
      // Lets a Primitive be used wherever a TPrim is expected, so int n = new Primitive<int>(5)
      // gives 5.
      return prim.Value;
    }

    public static explicit operator Primitive<TPrim>(TPrim value)
    {
      return new Primitive<TPrim>(value);
    }

    // IConvertible

    // Comparison
    // CompareTo (from IComparable) already above

    //Type Check and Conversion
    public TypeCode GetTypeCode()
    {
      // Each IConvertible member forwards to the wrapped value, so results and exceptions follow
      // TPrim's own rules; ToInt32 on a wrapped double 3.7 returns 4.
      return this.Value.GetTypeCode();
    }

    public bool ToBoolean(IFormatProvider provider)
    {
      return this.Value.ToBoolean(provider);
    }

    public byte ToByte(IFormatProvider provider)
    {
      return this.Value.ToByte(provider);
    }

    public char ToChar(IFormatProvider provider)
    {
      return this.Value.ToChar(provider);
    }

    public DateTime ToDateTime(IFormatProvider provider)
    {
      return this.Value.ToDateTime(provider);
    }

    public decimal ToDecimal(IFormatProvider provider)
    {
      return this.Value.ToDecimal(provider);
    }

    public double ToDouble(IFormatProvider provider)
    {
      return this.Value.ToDouble(provider);
    }

    public short ToInt16(IFormatProvider provider)
    {
      return this.Value.ToInt16(provider);
    }

    public int ToInt32(IFormatProvider provider)
    {
      return this.Value.ToInt32(provider);
    }

    public long ToInt64(IFormatProvider provider)
    {
      return this.Value.ToInt64(provider);
    }

    public sbyte ToSByte(IFormatProvider provider)
    {
      return this.Value.ToSByte(provider);
    }

    public float ToSingle(IFormatProvider provider)
    {
      return this.Value.ToSingle(provider);
    }

    public string ToString(IFormatProvider provider)
    {
      return this.Value.ToString(provider);
    }

    public object ToType(Type conversionType, IFormatProvider provider)
    {
      return this.Value.ToType(conversionType, provider);
    }

    public ushort ToUInt16(IFormatProvider provider)
    {
      return this.Value.ToUInt16(provider);
    }

    public uint ToUInt32(IFormatProvider provider)
    {
      return this.Value.ToUInt32(provider);
    }

    public ulong ToUInt64(IFormatProvider provider)
    {
      return this.Value.ToUInt64(provider);
    }
  }
}
