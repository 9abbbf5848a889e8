/*
 * Stores on/off choices for user-controllable features as values under a single registry key,
 * using a registry object that UseRegistry can swap temporarily.
 */
using Melmedex.Utilities.Registry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities
{
  ///<summary>
  /// A class that handles the persistence of user settings of user controllable features.
  /// It uses a registry subkey.
  ///</summary>
  internal class UserControllableFeaturePersistence
  {
    internal const string RegistryKeyName = "UserControllableFeatures";

    IRegistry registry = new StandardRegistry();

    /// <summary>
    /// Disposing the result restores whichever registry was active before, so nested swaps must be
    /// disposed in reverse order.
    /// </summary>
    internal IDisposable UseRegistry(IRegistry registry)
    {
      var oldRegistry = this.registry;
      this.registry = registry;
      return new ScopedOperation(()=>
      { this.registry = oldRegistry; });
    }

    public void Save(Dictionary<String,bool?> userChoices)
    {
      var key = registry.CreateKey(RegistryKeyName);
      foreach(var kv in userChoices)
      {
        // A null choice reverts the stored value instead of writing one.
        if (kv.Value.HasValue)
          key.SetValue(kv.Key, kv.Value);
        else
          key.RevertValue(kv.Key);
      }
      key.Close();
      registry.Save();
    }

    public Dictionary<String,bool> Load()
    {
      var result = new Dictionary<String,bool>();
      var reg_key = registry.OpenKey(RegistryKeyName);
      // No key yet means nothing was saved, so the result is empty.
      if (reg_key == null)
        return result;
      // All value names are collected by index before any value is read.
      var valueNames = Enumerable.Range(0, reg_key.NumberOfValues).Select(i=>reg_key.GetValueName(i)).ToList();
      foreach(var valueName in valueNames)
      {
        result[valueName] = reg_key.GetBoolValue(valueName);
      }
      reg_key.Close();
      return result;
    }
  }
}
