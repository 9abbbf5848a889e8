/*
 * Holds what Migrate reports: whether migration ran, its per-migrator summary, and the source
 * version folder.
 */
namespace Melmedex.Utilities.MigratePreferences
{
    public class PreferenceMigrationResult
    {
        public bool MigrationWasExecuted { get; set; }
        public string Summary { get; set; }
        public string MigratedFromVersion { get; set; }
    }
}
