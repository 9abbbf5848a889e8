/*
 * Archive failure exception, constructible only within this assembly, with an optional wrapped
 * inner cause.
 */
using System;

namespace LormeLix.Archives
{
  public class ArchiveException : ApplicationException
  {
    internal ArchiveException(string message)
      : base(message) 
    { 
    }

    internal ArchiveException(string message, Exception inner)
      : base(message, inner)
    { 
    }
  }
}
