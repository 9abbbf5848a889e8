/*
 * Wraps a value of type TPrim in an immutable object that compares, tests equality and prints by
 * passing each call on to the wrapped value. It converts implicitly back to TPrim and explicitly
 * from it. A static constructor runs once per closed type and fills MinValue and MaxValue. It
 * handles double, float and bool directly and otherwise reads TPrim's own static MinValue/MaxValue
 * fields by reflection.
 */
using System;

namespace LormeLix
{
	public class Primitive<TPrim> : IComparable, IComparable<TPrim>, IEquatable<TPrim> where TPrim : IComparable,IConvertible, IComparable<TPrim>, IEquatable<TPrim>
	{
		public static readonly TPrim MinValue;
		public static readonly TPrim MaxValue;
		public readonly TPrim Value;
		
		#region Constructors

		public Primitive(TPrim value)
		{
			this.Value = value;
		}
		
		public Primitive(string value)
		{
			// Convert.ChangeType parses with the current culture and throws if the text cannot
			// become a TPrim.
			this.Value = (TPrim)Convert.ChangeType(value,typeof(TPrim));
		}
		
		static Primitive()
		{
			object min,max;
			if(typeof(TPrim) == typeof(double))
			{
				var d = double.MaxValue;
				min = -d;
				max = d;
			}
			else if(typeof(TPrim) == typeof(float))
			{
				var f = Single.MaxValue;
				min = -f;
				max = f;
			}
			else if(typeof(TPrim) == typeof(bool))
			{
				min = false;
				max = true;
			}
			else
			{
				// A TPrim without a static MinValue field makes this throw, so first use of the
				// type fails with a TypeInitializationException.
				min = typeof(TPrim).InvokeMember("MinValue",System.Reflection.BindingFlags.GetField,null,null,new object[]{});
				max = typeof(TPrim).InvokeMember("MaxValue",System.Reflection.BindingFlags.GetField,null,null,new object[]{});
			}
			typeof(Primitive<TPrim>).InvokeMember("MinValue",System.Reflection.BindingFlags.SetField,null,null,new object[]{min});
			typeof(Primitive<TPrim>).InvokeMember("MaxValue",System.Reflection.BindingFlags.SetField,null,null,new object[]{max});
		}
		#endregion
		
		
		#region IComparable implementation
		public int CompareTo(object other)
		{
			// other may be a raw TPrim or a Primitive.
			var prim = other as Primitive<TPrim>;
			if(prim != null)
				return this.Value.CompareTo(prim.Value);
			// Any other object goes straight to TPrim's CompareTo(object); for an int of 5 and a
			// boxed 7 this returns a negative number.
			return this.Value.CompareTo(other);
		}
		#endregion
		
		#region IComparable implementation
		public int CompareTo(TPrim other)
		{
			return this.Value.CompareTo(other);
		}
		#endregion
		
		#region IEquatable implementation
		public bool Equals(TPrim other)
		{
			return this.Value.Equals(other);
		}
		#endregion
		
		public override string ToString()
		{
			return this.Value.ToString();
		}
		
		public static implicit operator TPrim(Primitive<TPrim> prim)
		{
			// A null prim throws here rather than yielding a default.
			return prim.Value;
		}
		
		public static explicit operator Primitive<TPrim>(TPrim value)
		{
			return new Primitive<TPrim>(value);
		}
	}
}
