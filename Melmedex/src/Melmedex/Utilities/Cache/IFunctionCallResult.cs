/*
 * Holds one call's outcome: either a result or the exception it threw.
 */
using System;

namespace Melmedex.Utilities.Cache {
  public interface IFunctionCallResult<T> {
    bool ThrewException { get; }
    T Result { get; }
    Exception Exception { get; }
  }
}
