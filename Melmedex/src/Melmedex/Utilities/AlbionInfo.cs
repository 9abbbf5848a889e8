/*
 * Holds a root path and a DLL path that callers set, and exposes read-only target, platform and
 * Mono flags from the default application configuration.
 */
namespace Melmedex.Utilities {
  public class AlbionInfo {
    private string _albionRoot = string.Empty;
    public string AlbionRoot { get { return _albionRoot; } set { _albionRoot = value; } }

    /// <summary>
    /// Nothing here replaces this after construction, which is why the three properties below have
    /// no setters.
    /// </summary>
    private ApplicationConfiguration config = ApplicationConfiguration.DefaultConfiguration;
    public string ConfigName { get { return config.Target; } }
    public string PlatformName { get { return config.Platform; } }
    public bool RunningOnMono { get { return config.IsRuntimeMono; } }

    private string _dllPath = string.Empty;
    public string DllPath { get { return _dllPath; } set { _dllPath = value; } }

  }
}
