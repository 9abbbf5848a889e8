namespace Melmedex.Utilities.MigratePreferences
{
  /// <summary>
  /// From this to that. The structure of the target folder
  /// does not matter to the user. In the case of ACT, GlobalSettings should
  /// then become _roaming_, physical location not defined here.
  /// </summary>
  public interface IMigrationInfo {
    //   @Melmedex\Eiger.1.0\ in case I ever have to migrate other
    // stuff besides WB 
    string Wb1UserDataRoot {
      // Root of the user data of the older workbench release.
      get;
    }

    /// <summary>
    /// Root of the user data of the newer workbench release.
    /// </summary>
    string Wb2UserDataRoot {
      get;
    }

    string MelmedexDataRoot {
      get;
    }

    string MelmedexInstallRoot {
      get;
    }

    /// <summary>
    /// Release identifier of the target release.
    /// </summary>
    string NewVxxx {
      get;
    }

    /// <summary>
    /// Release identifier of the source release.
    /// </summary>
    string OldVxxx {
      get;
    }

    /// <summary>
    /// Locale used to find locale-specific preference folders.
    /// </summary>
    string Locale {
      get;
    }

    /// <summary>
    /// Format string with arguments, in the style of string.Format.
    /// </summary>
    void Log(LogLevel level, string format, params object[] args);
  }

  /// <summary>
  /// Provide a contract for implemented classes to operate on, providing movement of legacy 
  /// workbench preferences to the consolidated registry.
  /// </summary>
  interface IPreferenceMigrator {
    /// <summary>
    /// Names what this migrator moves, for use in log messages.
    /// </summary>
    string Subject {
      get;
    }

    /// <summary>
    /// Move/copy/transform
    /// </summary>
    /// <param name="info">from this to that</param>
    Status Migrate(IMigrationInfo info);
  }

  /// <summary>
  /// Result of one migrator; only Failed marks an error, and the first two mean nothing was moved.
  /// </summary>
  enum Status {
    SourceDoesNotExist,
    NoNeedToMigrate,
    Successful,
    Failed
  }
}
