namespace Melmedex.UI
{
    using System;
    using System.Collections.Generic;
    using Melmedex.Core.Locale;
    using Melmedex.UI.Attributes;

    /// <summary>
    /// Class to store Gui Preferences from client and link it to List of Gui Entities
    /// </summary>
    internal class GuiPreference
    {
        #region Fields
        /// <summary>
        /// The preference ID
        /// </summary>
        private string _preferenceID;

        /// <summary>
        /// The preferences enum
        /// </summary>
        private AttributePreferences _preferencesProperties;

        /// <summary>
        /// The value stored for checked preferences
        /// </summary>
        private bool _checkValue;

        /// <summary>
        /// The value stored for string preferences
        /// </summary>
        private List<string> _stringValue;

        /// <summary>
        /// the dictionary of preference making up the preferences
        /// </summary>
        private static Dictionary<string, GuiPreference> _prefDictionary = new Dictionary<string, GuiPreference>();

        /// <summary>
        /// list of GuiEntity's associated to the particular GuiPreference
        /// </summary>
        private List<GuiEntity> _entityList = new List<GuiEntity>();
        #endregion

        /// <summary>
        /// Private constructor
        /// </summary>
        private GuiPreference()
        {
        }

        /// <summary>
        /// Private constructor- creates the preferences
        /// </summary>
        /// <param name="prefID">ID preferences</param>
        /// <param name="prefs">attribute preferences</param>
        private GuiPreference(string prefID, AttributePreferences prefs)
        {
            // The constructor stores itself in the shared dictionary, so Create's own store
            // repeats it; both write the same key and instance.
            _prefDictionary[prefID] = this;
            _preferenceID = prefID;
            _preferencesProperties = prefs;
            // The initial checked state comes from the InitiallyChecked flag.
            _checkValue = EnumHelper.CheckAttributePreferencesEnumValue(_preferencesProperties, AttributePreferences.InitiallyChecked);
        }

        /// <summary>
        /// Creates and or gets a GuiPreference using given parameters
        /// </summary>
        /// <param name="prefID">PreferenceID</param>
        /// <param name="prefs">AttributePreferences</param>
        /// <returns>GuiPreferences</returns>
        internal static GuiPreference Create(string prefID, AttributePreferences prefs)
        {
            // A second Create with the same ID returns the existing preference and ignores the new
            // flags.
            GuiPreference pref;
            if (!_prefDictionary.TryGetValue(prefID, out pref))
            {
                pref = new GuiPreference(prefID, prefs);
                _prefDictionary[prefID] = pref;
            }

            return pref;
        }

        /// <summary>
        /// Remove an entity association from a preference
        /// </summary>
        /// <param name="prefID">preference ID</param>
        /// <param name="entity">entity</param>
        internal static void RemoveEntityFromPreference(string prefID, GuiEntity entity)
        {
            // Unknown or empty IDs are ignored, so removal is safe to call for entities that never
            // had a preference.
            if (!string.IsNullOrEmpty(prefID) && _prefDictionary.ContainsKey(prefID))
            {
                _prefDictionary[prefID].RemoveEntity(entity);
            }
        }

        /// <summary>
        /// Notificaiton event
        /// </summary>
        internal event GuiEntityChangedEventDelegate GuiEntityChangedEvent;

        /// <summary>
        /// Associate an entity to a preference and monitors for changes
        /// </summary>
        /// <param name="entity">entity to associate</param>
        internal void AddEntity(GuiEntity entity)
        {
            _entityList.Add(entity);
            // Each added entity's handler is subscribed, so adding the same entity twice delivers
            // each change to it twice.
            GuiEntityChangedEvent += entity.GuiEntityChangedEvent;
        }

        /// <summary>
        /// Remove an entity from a preference and stop monitoring
        /// </summary>
        /// <param name="entity">entity</param>
        internal void RemoveEntity(GuiEntity entity)
        {
            GuiEntityChangedEvent -= entity.GuiEntityChangedEvent;
            _entityList.Remove(entity);
        }

        /// <summary>
        /// Gets  or sets the perference ID
        /// </summary>
        internal string PreferenceID
        {
            get
            {
                return _preferenceID;
            }

            set
            {
                _preferenceID = value;
            }
        }

        /// <summary>
        /// Gets or sets a boolean preference
        /// </summary>
        internal bool CheckedValue
        {
            get
            {
                if (IsCheckable)
                {
                    return _checkValue;
                }
                else
                {
                    // Reading the checked value of a non-checkable preference throws, but setting
                    // it does not check the flag.
                    throw new System.InvalidOperationException(SystemMessage.Format("This GuiPreference Is Not Checkeable"));
                }
            }

            set
            {
                // Listeners are notified only when the value actually changes.
                if (_checkValue != value)
                {
                    _checkValue = value;
                    NotifyEntities(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets a string array preference
        /// </summary>
        internal List<string> StringListValue
        {
            get
            {
                // The list getter throws when the list is empty as well as when the type is wrong;
                // before any set, _stringValue is null and this throws NullReferenceException.
                if ((IsStringListValue) && _stringValue.Count > 0)
                {
                    return _stringValue;
                }
                else
                {
                    throw new System.InvalidOperationException(SystemMessage.Format("The preference " + PreferenceID + " does not have a string list value"));
                }
            }

            set
            {
                // Setting a value of the wrong kind is silently ignored.
                if (IsStringListValue)
                {
                    // The incoming list is copied, so later changes to the caller's list do not
                    // alter the preference.
                    _stringValue = new List<string>(value);
                    NotifyEntities(_stringValue);
                }
            }
        }

        /// <summary>
        /// Gets or sets a string preference value
        /// </summary>
        internal string StringValue
        {
            get
            {
                // The single-string getter requires exactly one stored entry.
                if ((IsStringValue) && _stringValue.Count == 1)
                {
                    return _stringValue[0];
                }
                else
                {
                    throw new System.InvalidOperationException(SystemMessage.Format("The preference " + PreferenceID + " does not have a string value"));
                }
            }

            set
            {
                if (IsStringValue)
                {
                    _stringValue = new List<string>();
                    _stringValue.Add(value);

                    this.NotifyEntities(value);
                }
            }
        }

        /// <summary>
        /// Indicates whether a preference is a checkable preference.
        /// </summary>
        internal bool IsCheckable
        {
            get
            {
                if (EnumHelper.CheckAttributePreferencesEnumValue(_preferencesProperties, AttributePreferences.Checkable) == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Indicates if this preference is one that has a string value.
        /// </summary>
        internal bool IsStringValue
        {
            get
            {
                if (EnumHelper.CheckAttributePreferencesEnumValue(_preferencesProperties, AttributePreferences.TextValue) == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Indicates if this preference is one that has a string list value.
        /// </summary>
        internal bool IsStringListValue
        {
            get
            {
                if (EnumHelper.CheckAttributePreferencesEnumValue(_preferencesProperties, AttributePreferences.TextListValue) == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Indicates if preferences is flagged as static
        /// </summary>
        internal bool IsStatic
        {
            get
            {
                if (EnumHelper.CheckAttributePreferencesEnumValue(_preferencesProperties, AttributePreferences.Static) == true)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Notify the entities monitoring for changed
        /// </summary>
        /// <param name="val">bool value of checkable preference</param>
        private void NotifyEntities(bool val)
        {
            GuiEntityChangedEventArgs args = new GuiEntityChangedEventArgs(this._preferenceID, val);
 
            if (GuiEntityChangedEvent != null)
            {
                GuiEntityChangedEvent(this, args);
            }
        }

        /// <summary>
        /// Notify the entities monitoring for changed
        /// </summary>
        /// <param name="val">string value of a text preference</param>
        private void NotifyEntities(string val)
        {
            GuiEntityChangedEventArgs args = new GuiEntityChangedEventArgs(this._preferenceID, val);

            if (GuiEntityChangedEvent != null)
            {
                GuiEntityChangedEvent(this, args);
            }
        }

        /// <summary>
        /// Notify the entities monitoring for changed
        /// </summary>
        /// <param name="val">List of string values of a text preference</param>
        private void NotifyEntities(List<string> val)
        {
            GuiEntityChangedEventArgs args = new GuiEntityChangedEventArgs(this._preferenceID, val);

            if (GuiEntityChangedEvent != null)
            {
                GuiEntityChangedEvent(this, args);
            }
        }
    }
}
