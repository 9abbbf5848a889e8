using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melmedex.Utilities.Sdk;

namespace Melmedex.Utilities
{
	/// <summary>
	/// Represents a pair of an element of one type and an element of another type.
	/// </summary>
	/// <typeparam name="T1">The first type</typeparam>
	/// <typeparam name="T2">The second type</typeparam>
	[Published(SupportLevel.MelmedexInternal)]
	public class Pair<T1, T2>
	{
		/// <summary>
		/// The first element in this pair.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public T1 First;

		/// <summary>
		/// The second element in this pair.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public T2 Second;

		/// <summary>
		/// Constructor which initializes members with the given initial values.
		/// </summary>
		/// <param name="first">The initial value for the <see cref="First"/> member.</param>
		/// <param name="second">The initial value for the <see cref="Second"/> member.</param>
		[Published(SupportLevel.MelmedexInternal)]
		public Pair(T1 first, T2 second)
		{
			this.First = first;
			this.Second = second;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="rhs">The instance to copy.</param>
		[Published(SupportLevel.MelmedexInternal)]
		public Pair(Pair<T1, T2> rhs)
		{
			// This is a shallow copy, so reference-type elements are shared with rhs.
			this.First = rhs.First;
			this.Second = rhs.Second;
		}

		/// <summary>
		/// Constructs a default-initialized instance.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public Pair()
		{
		}

		/// <summary>
		/// Overrides <see cref="System.Object.Equals(object)"/>.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public override bool Equals(object obj)
		{
			Pair<T1, T2> rhs = obj as Pair<T1, T2>;
			if (rhs != null)
			{
				return this.Equals(rhs);
			}

			// This is reached only when obj is null or not a Pair<T1, T2>, so it cannot be this
			// instance and the result is false.
			return base.Equals(obj);
		}

		/// <summary>
		/// Convenience alternative to <see cref="System.Object.Equals(object)"/>.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public bool Equals(Pair<T1, T2> rhs)
		{
			// The default comparer treats two null elements as equal and uses IEquatable<T> where
			// the type provides it.
			if (rhs != null && EqualityComparer<T1>.Default.Equals(rhs.First, First) && EqualityComparer<T2>.Default.Equals(rhs.Second, Second))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Overrides <see cref="System.Object.GetHashCode"/>.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public override int GetHashCode()
		{
			// A null element hashes to 0, which matches Equals treating nulls as equal. The fields
			// are mutable, so changing them while the pair is a hash key makes it unfindable.
			return CombineHashCodes.Combine(this.First == null ? 0 : this.First.GetHashCode(), this.Second == null ? 0 : this.Second.GetHashCode());
		}

		/// <summary>
		/// Equality operator based on <see cref="Equals(Pair{T1, T2})"/>.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public static bool operator ==(Pair<T1, T2> lhs, Pair<T1, T2> rhs)
		{
			// These casts compare references, so this operator is not called recursively.
			if ((object)lhs == null)
			{
				if ((object)rhs == null)
				{
					return true;
				}
				return false;
			}
			else
			{
				if ((object)rhs == null)
				{
					return false;
				}
				return lhs.Equals(rhs);
			}
		}

		/// <summary>
		/// Inequality operator based on <see cref="Equals(Pair{T1, T2})"/>.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public static bool operator !=(Pair<T1, T2> lhs, Pair<T1, T2> rhs)
		{
			return !(lhs == rhs);
		}

		/// <summary>
		/// Overrides the default <see cref="System.Object.ToString"/> member.
		/// </summary>
		[Published(SupportLevel.MelmedexInternal)]
		public sealed override string ToString()
		{
			StringBuilder builder = new StringBuilder("(");
			// A null element prints as empty text, so a pair of null and 5 gives "(, 5)".
			if (First != null)
			{
				builder.Append(First.ToString());
			}

			builder.Append(", ");
			if (Second != null)
			{
				builder.Append(Second.ToString());
			}

			builder.Append(")");
			return builder.ToString();
		}
	}

	/// <summary>A static helper class for constructing new Pair instances</summary>
	public static class Pair
	{
		public static Pair<T1, T2> Make<T1, T2>(T1 first, T2 second)
		{
			return new Pair<T1, T2>(first, second);
		}
	}
}
