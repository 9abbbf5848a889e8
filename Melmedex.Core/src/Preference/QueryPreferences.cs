/*
 * Gives typed access to the preferences the program reads. Each getter reads the value by name
 * from the PreferenceManager and casts it to the spec's type.
 */
namespace Melmedex.Core.Preference
{
    /// <summary>The values of the preferences the program itself reads, typed.</summary>
    public class QueryPreferences
    {
        private readonly PreferenceManager _preferences;

        public QueryPreferences(PreferenceManager preferences)
        {
            _preferences = preferences;
        }

        public int GetNumberOfSignificantDigits()
        {
            // The cast unboxes, so it works only while the stored value is a boxed int. Load
            // passes file text to SetValue, so a saved "6" must come back from the spec's Validate
            // as the int 6.
            return (int)_preferences.GetValue("NumberOfSignificantDigits");
        }

        public int GetNumberOfRecentlyUsedFiles()
        {
            return (int)_preferences.GetValue("NumberOfRecentlyUsedFiles");
        }

        public bool GetWrapTextInTable()
        {
            return (bool)_preferences.GetValue("WrapTextInTable");
        }

        public bool GetShowBetaOptions()
        {
            return (bool)_preferences.GetValue("ShowBetaOptions");
        }

        public bool GetShowTextOnToolbars()
        {
            return (bool)_preferences.GetValue("ShowTextOnToolbars");
        }

        public bool GetAutoDeterminePermanentFilesFolder()
        {
            return (bool)_preferences.GetValue("AutoDeterminePermanentFilesFolder");
        }

        public string GetProjectPermanentFilesFolder()
        {
            // Unless changed, this is the user's Personal folder, the default set in
            // PreferenceManager.
            return (string)_preferences.GetValue("ProjectPermanentFilesFolder");
        }
    }
}
