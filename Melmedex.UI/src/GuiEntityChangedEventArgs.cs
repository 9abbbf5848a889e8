/*
 * Carries one changed preference value tagged with its preference ID, as a bool, a single string
 * or a list of strings. Each constructor sets exactly one of the three type flags. The typed
 * getters check their flag, so StringValue and StringListValue return null unless the args were
 * built in the matching form. A single string and a list share one backing list.
 */
using System.Collections.Generic;

namespace Melmedex.UI
{
    internal class GuiEntityChangedEventArgs
    {
        private bool _boolVal;
        private List<string> _stringVal;
        private bool _isBool;
        private bool _isString;
        private bool _isStringList;
        private string _prefID;

        internal GuiEntityChangedEventArgs(string prefID, bool val)
        {
            _prefID = prefID;
            _boolVal = val;
            _isBool = true;
        }

        internal GuiEntityChangedEventArgs(string prefID, string val)
        {
            _prefID = prefID;
            _stringVal = new List<string>();
            _stringVal.Add(val);
            _isString = true;
        }
        internal GuiEntityChangedEventArgs(string prefID, List<string> val)
        {
            _prefID = prefID;
            // The list is copied, so later changes to the caller's list do not reach these args.
            _stringVal = new List<string>(val);
            _isStringList = true;
        }
        internal string PreferenceID
        {
            get { return _prefID; }
        }
        internal bool IsBoolValue
        {
            get { return _isBool; }
        }
        internal bool IsStringValue
        {
            get { return _isString; }
        }
        internal bool IsStringListValue
        {
            get { return _isStringList; }
        }
        /// <summary>
        /// String-based args leave this false, so read IsBoolValue before trusting it.
        /// </summary>
        internal bool BoolValue
        {
            get { return _boolVal; }
        }
        internal string StringValue
        {
            get 
            {
                // A single string is stored as a one-element list; args built from a one-item list
                // still return null here because _isString is unset.
                if (_isString && _stringVal.Count == 1)
                {
                    return _stringVal[0];
                }
                return null; 
            }
        }
        internal List<string> StringListValue
        {
            get
            {
                // An empty list is reported as null, not as an empty list.
                if (_isStringList && _stringVal.Count > 0)
                {
                    return _stringVal;
                }
                return null;
            }
        }
    }
}
