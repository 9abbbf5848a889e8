using System;
using System.Text;

namespace LormeLix
{
/// <summary>
  /// A wapper class for representing a pair of any type values.
  /// </summary>
  /// <typeparam name="T1">One type</typeparam>
  /// <typeparam name="T2">Another type</typeparam>
  public class Pair<T1, T2>
  {
    /// <summary> The first member of the pair </summary>
    public T1 First;

    /// <summary> The second member of the pair </summary>
    public T2 Second;

    /// <summary> Create a new pair out of the given values </summary>
    public Pair (T1 first, T2 second)
    {
      this.First = first;
      this.Second = second;
    }

    /// <summary> Create a new pair out of a given Pair </summary>
    public Pair (Pair<T1, T2> rhs)
    {
      this.First = rhs.First;
      this.Second = rhs.Second;
    }

    /// <summary> Create a new pair out of default values </summary>
    public Pair ()
    {
    }

    /// <summary> Compare this with some object for equivalency </summary>
    /// <param name="obj">the thing to check </param>
    /// <returns>whether they're equivalent</returns>
    public override bool Equals (
      object obj)
    {
      // A Pair with different type arguments fails the cast and falls back to reference equality.
      Pair<T1, T2> p = obj as Pair<T1, T2>;
      if (p != null)
        return Equals (p);
      else
        return base.Equals (obj);
    }

    /// <summary> Compare this with another pair for equivalency </summary>
    /// <param name="rhs">the thing to check </param>
    /// <returns>whether they're equivalent</returns>
    public bool Equals (
      Pair<T1, T2> rhs)
    {
      // Throws NullReferenceException when the other pair's First or Second is null, because
      // Equals is called on it.
      if ((rhs != null) 
          && rhs.First.Equals (this.First) 
          && rhs.Second.Equals (this.Second))
        return true;

      return false;
    }

    /// <summary> Get the hash code for this pair </summary>
    /// <returns>the hash code</returns>
    public override int GetHashCode ()
    {
      // Throws if either member is null, so a pair holding a null cannot be used as a dictionary
      // key.
      return CombineHashCodes.Combine (First.GetHashCode (), Second.GetHashCode ());
    }

    /// <summary> Compare for equivalency </summary>
    /// <param name="lhs">left hand side</param>
    /// <param name="rhs">right hand side</param>
    /// <returns>whether they are equal</returns>
    public static bool operator == (
      Pair<T1, T2> lhs,
      Pair<T1, T2> rhs)
    {
      // ReferenceEquals is used so the null checks do not recurse into this operator.
      if (object.ReferenceEquals (lhs, null))
      {
        if (object.ReferenceEquals (rhs, null))
          return true;
        else
          return false;
      }

      if (object.ReferenceEquals (rhs, null))
        return false;

      return lhs.Equals (rhs);
    }

    /// <summary> Compare for not equivalency </summary>
    /// <param name="lhs">left hand side</param>
    /// <param name="rhs">right hand side</param>
    /// <returns>whether they are not equal</returns>
    public static bool operator != (
      Pair<T1, T2> lhs,
      Pair<T1, T2> rhs)
    {
      return !(lhs == rhs);
    }

    /// <summary> Convert the pair to a string </summary>
    /// <returns>a string representation of the pair</returns>
    public override string ToString ()
    {
      StringBuilder sb = new StringBuilder ("(");

      // Null members print as empty, so (null, 3) shows as "(, 3)".
      if (this.First != null)
        sb.Append (this.First.ToString ());

      sb.Append (", ");

      if (this.Second != null)
        sb.Append (this.Second.ToString ());

      sb.Append (")");
      return sb.ToString ();
    }
  }

  /// <summary>A static helper class for constructing new Pair instances</summary>
  public static class Pair
  {
    /// <summary> Create a new Pair from the given values </summary>
    /// <typeparam name="T1">type 1</typeparam>
    /// <typeparam name="T2">type 2</typeparam>
    /// <param name="first">henceforth the first</param>
    /// <param name="second">henceforth the second</param>
    /// <returns>a new Pair with the specified members</returns>
    public static Pair<T1, T2> Make<T1, T2> (
      T1 first,
      T2 second)
    {
      return new Pair<T1, T2> (first, second);
    }
  }
}
