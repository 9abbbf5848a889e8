/*
 * Stores "do not show again" choices in a "DoNotShowAgainKeys" registry subkey, with one string
 * value per dialog id holding a DialogResult name. Each static method opens the subkey again, from
 * the UI root key or from a root key passed in, works on it and closes it, and most of them
 * reassign the shared static field. Loading reads every value name and parses it back through
 * GetKey, so values that cannot be parsed come back as DialogResult.None.
 */
using System.Collections.Generic;
using Melmedex.UI.Toolkit;
using Melmedex.Utilities.Registry;

namespace Melmedex.UI.Standard
{
   internal class DoNotShowAgain
   {
      /// <summary>
      /// Created under the UI root key when the type is first initialized, so the later OpenSubKey
      /// calls on that root have a subkey to open.
      /// </summary>
      private static RegistryKey doNotShowKey = UIRegistry.GetRootKey().CreateSubKey("DoNotShowAgainKeys");

      public static Dictionary<string, DialogResult> LoadFromRegistry(RegistryKey rootKey)
      {
         Dictionary<string, DialogResult> doNotShowMap = new Dictionary<string, DialogResult>();
         // When the subkey is absent, the null check below returns an empty map.
         doNotShowKey = rootKey.OpenSubKey("DoNotShowAgainKeys");

         if (doNotShowKey != null)
         {
            int numValues = doNotShowKey.NumberOfValues;
            for (int i = 0; i < numValues; i++)
            {
               string id = doNotShowKey.GetValueName(i);
               DialogResult dr;
               // GetKey opens its own handle on the subkey, and its bool result is ignored, so a
               // failed read is stored as None.
               GetKey(id, rootKey, out dr);
               doNotShowMap[id] = dr;
            }

            doNotShowKey.Close();
         }

         return doNotShowMap;
      }

      public static void SaveToRegistry(Dictionary<string, DialogResult> doNotShowDict, RegistryKey rootKey)
      {
         doNotShowKey = rootKey.OpenSubKey("DoNotShowAgainKeys");

         foreach(KeyValuePair<string, DialogResult> pair in doNotShowDict)
         {
            // The enum is stored by name, e.g. DialogResult.OK as "OK", which GetKey parses back.
            doNotShowKey.SetValue(pair.Key, pair.Value.ToString());
         }
            
         doNotShowKey.Close();
      }

      public static void SetKey(string id, DialogResult dialogResult)
      {
         doNotShowKey = UIRegistry.GetRootKey().OpenSubKey("DoNotShowAgainKeys");
         doNotShowKey.SetValue(id, dialogResult.ToString());

         doNotShowKey.Close();
      }

      public static void RemoveKey(string id)
      {
         doNotShowKey = UIRegistry.GetRootKey().OpenSubKey("DoNotShowAgainKeys");
         doNotShowKey.DeleteValue(id);

         doNotShowKey.Close();
      }

      /// <summary>
      /// Returns true whenever the registry read succeeds, even if the value is not a valid
      /// DialogResult name (result is None then); it returns false only on RegistryException.
      /// </summary>
      public static bool GetKey(string id, RegistryKey rootKey, out DialogResult result)
      {
         RegistryKey doNotShowKey = rootKey.OpenSubKey("DoNotShowAgainKeys");

         bool retVal;

         try
         {
            // A missing value reads as null, TryParse fails on it, and the result falls back to
            // None.
            if (!System.Enum.TryParse<DialogResult>((string)doNotShowKey.GetValue(id), out result))
            {
               result = DialogResult.None;
            }

            retVal = true;
         }
         catch (RegistryException)
         {
            result = DialogResult.None;
            retVal = false;
         }

         doNotShowKey.Close();

         return retVal;
      }

      public static void Clear()
      {
         doNotShowKey = UIRegistry.GetRootKey().OpenSubKey("DoNotShowAgainKeys");

         // The count is taken before deleting; each delete shifts the rest down, so the first value
         // is read every time.
         int numValues = doNotShowKey.NumberOfValues;
         for (int i = 0; i < numValues; i++)
         {
            string id = doNotShowKey.GetValueName(0);
            doNotShowKey.DeleteValue(id);
         }

         doNotShowKey.Close();
      }
   }
}
