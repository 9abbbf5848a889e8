using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace LormeLix
{
  /// <summary>
  /// Process-wide registry of named on/off diagnostic flags. Names compare case-insensitively
  /// because keys are lower-cased.
  /// </summary>
  public static class SimpleDiagnosticsManager
  {
    static SimpleDiagnosticsManager()
    {
      // check the environment variable
      try
      {
        // Read once, when the type is first used. Later changes to the variable have no effect.
        string diags = Environment.GetEnvironmentVariable("MELMEDEX_FRAMEWORK_DIAGS");
        if (diags != null)
        {
          // comma-separated list of "namespace.name".
          foreach (string nsName in diags.Split(','))
          {
            // Each entry must be exactly "ns.name". For example, "Utilities.TraceToConsole"
            // enables that setting, and "a.b.c" is reported as bad.
            string[] split = nsName.Trim().Split('.');
            if (split.Length != 2)
            {
              // TraceWriter's own static initializer calls GetSetting on this class, so this call
              // runs during that initialization.
              TraceWriter.WriteLine("Bad diagnostic {0}", nsName);
            }
            else
            {
              // an invalid name is reported like a malformed entry.
              try
              {
                SetEnabled(split[0], split[1], true);
              }
              catch (ArgumentException)
              {
                TraceWriter.WriteLine("Bad diagnostic {0}", nsName);
              }
            }
          }
        }
      }
      catch (System.Security.SecurityException e)
      {
        // Only SecurityException is caught here. An ArgumentException from an invalid name is
        // handled per entry above.
        TraceWriter.WriteLine("Skipping initialisation of diagnostics manager due to security exception {0}", e.Message);
        // just carry on here.
      }
    }

    /// <summary>
    /// Gets a current <see cref="DiagnosticSetting"/> based on a namespace and a name. The setting is
    /// created, disabled, the first time it is requested.
    /// </summary>
    /// <param name="ns"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static DiagnosticSetting GetSetting(string ns, string name)
    {
      // All access to _settings goes through this lock, because Dictionary is not thread-safe.
      lock (_settings_lock)
      {
        return getSetting_l(ns, name);
      }
    }

    public static void SetEnabled(string ns, string name, bool enabled)
    {
      lock(_settings_lock) {
        DiagnosticSetting setting = getSetting_l(ns, name);
        setting.Enabled = enabled;
      }
    }

    #region Private Implementation


    /// <summary>
    /// The _l suffix means the caller must already hold _settings_lock.
    /// </summary>
    private static DiagnosticSetting getSetting_l(string ns, string name)
    {
      string fullName = makeName(ns, name);
      DiagnosticSetting setting;
      if (!_settings.TryGetValue(fullName, out setting))
      {
        // Names are validated only when a setting is first created, so an existing key never
        // throws here.
        validateName(ns);
        validateName(name);
        setting = new DiagnosticSetting();
        _settings.Add(fullName, setting);
      }
      return setting;
    }

    private static string makeName(string ns, string name)
    {
        // The ':' separator cannot appear in a valid name, so two different (ns, name) pairs
        // cannot build the same key.
        return string.Format("{0}:{1}", ns.ToLower(), name.ToLower());
    }

    private static void validateName(string name)
    {
      if (!nameRE.IsMatch(name))
      {
        throw new ArgumentException("Invalid diagnostic setting name " + name);
      }
    }

    private static Dictionary<string, DiagnosticSetting> _settings = new Dictionary<string, DiagnosticSetting>();
    private static object _settings_lock = new object();
    /// <summary>
    /// A letter followed by letters or digits. Dots, underscores and empty names are rejected.
    /// </summary>
    private static Regex nameRE = new Regex(@"^[A-Za-z][A-Za-z0-9]*$", RegexOptions.Compiled);
    #endregion
  }

  public class DiagnosticSetting
  {
    public bool Enabled
    {
      get
      {
        return this._enabled;
      }
      // Only this assembly can toggle a setting. Outside code reads the flag through the shared
      // instance.
      internal set
      {
        this._enabled = value;
      }
    }
    private bool _enabled;
  }

  /// <summary>
  /// ConcreteType must have a non-public parameterless constructor. The instance is created lazily,
  /// the first time Instance is read.
  /// </summary>
  public abstract class Singleton<ConcreteType> where ConcreteType : class
  {
      public static ConcreteType Instance
      {
          get
          {
              return InstanceCreator.instance;
          }
      }

      protected Singleton() {}

      /// <summary>
      /// Private nested class that is only instantiated when <see cref="Singleton&lt;T&gt;.Instance"/>
      /// is accessed for the first time.
      /// </summary>
      private class InstanceCreator
      {
          /// <summary>
          /// A static constructor runs once per closed generic type, so construction is thread-safe
          /// without a lock. If it throws, every later access raises TypeInitializationException.
          /// </summary>
          static InstanceCreator()
          {
              const System.Reflection.BindingFlags bindingFlags =
                  System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;

              System.Reflection.ConstructorInfo ci =
                  typeof(ConcreteType).GetConstructor(bindingFlags, null, new Type[0], new System.Reflection.ParameterModifier[0]);

              if (ci == null)
              {
                  throw new Exception("Singleton class "+typeof(ConcreteType).Name+" has no non-public, parameterless constructor.");
              }

              // If ConcreteType does not derive from this class, the constructor still runs and
              // instance becomes whatever the constructor produced.
              instance = ci.Invoke(new object [0]) as ConcreteType;
          }

          /// <summary>
          /// Static instance of the parent Singleton class. Each concrete
          /// type will have one instance of this.
          /// </summary>
          public static readonly ConcreteType instance;
      }
  }
}
