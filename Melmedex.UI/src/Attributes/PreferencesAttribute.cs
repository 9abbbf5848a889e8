using System;
using System.Collections.Generic;

namespace Melmedex.UI.Attributes
{
    /// <summary>
    /// Stores attribute preference and conatins the attribute preference values and its registered ID.
    /// </summary>
    [Melmedex.Utilities.Sdk.PublishedAttribute()]
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class PreferencesAttribute : System.Attribute
    {
        string _prefID;
        AttributePreferences _prefs;
        string _stringValue;
        List<string> _listVal;

        /// <summary>
        /// Create property attribute for supporting preferences
        /// </summary>
        /// <param name="preferenceID"></param>
        /// <param name="preferences"></param>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public PreferencesAttribute(string preferenceID, AttributePreferences preferences)
        {
            _prefID = preferenceID;
            _prefs = preferences;
        }

        /// <summary>
        /// Returns the Preference ID
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public string PreferenceID
        {
            get { return _prefID; }
        }

        /// <summary>
        /// Returns the AttributePreferences
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute()]
        public AttributePreferences Preferences 
        {
            get { return _prefs; }
        }

        /// <summary>
        /// Returns the preference string value
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public string PreferenceValue 
        {
            get { return _stringValue; }
            set 
            {
                _stringValue = value;
                // The list is rebuilt each time the value is set, so StringListValue stays in step
                // with PreferenceValue. Until a value is set, StringListValue is null rather than
                // empty.
                _listVal = this.SplitString();
            }
        }

        /// <summary>
        /// Returns the string list value
        /// </summary>
        [Melmedex.Utilities.Sdk.PublishedAttribute(SupportLevel = Melmedex.Utilities.Sdk.SupportLevel.Internal)]
        public List<string> StringListValue
        {
            get { return _listVal; }
        }

        private List<string> SplitString()
        {
            List<string> nameValuePairs; // output
            if (_stringValue != null)
            {
                // Unlike MenuAttribute.SplitLocation, the parts are not trimmed, so "a, b" gives
                // "a" and " b" with its leading space.
                string[] nameComponents = _stringValue.Split(',');
                nameValuePairs = new List<string>(nameComponents);
            }
            else
            {
                // no attribute preference defined
                nameValuePairs = new List<string>();
            }

            return nameValuePairs;
        }
    }
}
