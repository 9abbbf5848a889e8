using System;

namespace Melmedex.Utilities.Cache {
  /// <summary>
  /// Interface for accessing ready rather than rebuilt instances of class objects during strict dependence demand
  /// </summary>
  public interface ICacheStrategy {
    /// <summary>
    /// acquire a dictionary updater
    /// </summary>
    /// <returns>disposable memory dictionary updater</returns>
    IDisposable DuringDictionaryAccess();
  }
}
