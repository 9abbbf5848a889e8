using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.TokenProviders;
using Melmedex.Utilities;

namespace Melmedex.UI.TokenSuppliers
{
    /// <summary>
    /// Token Supplier to assist with String based properties (property search or filtering tasks)
    /// </summary>
    public class StringSearchSupplier : ITokenSupplier
    {
        private List<UIToken> _uiTokensList;
        private PropertyRecord _propertyRecord;
        private DataSpec _dataSpec;
        /// <summary>
        /// Index 0 holds the property tokens and index 1 the suggestion tokens; the retrieve
        /// methods return these same list instances.
        /// </summary>
        private readonly List<AutoSuggestToken>[] _asTokensList;
        /// <summary>
        /// An empty separator set is handed to both the tokenizer and the auto-suggest processing,
        /// so the two always split the text the same way.
        /// </summary>
        private static readonly string[] Separators = new string[0];

        /// <summary>
        /// Default constructor only scope for internal usage (since it doesn't initialise any data)
        /// </summary>
        public StringSearchSupplier()
        {
            _propertyRecord = null;
            _dataSpec = null;
            _uiTokensList = new List<UIToken>();
            _asTokensList = new List<AutoSuggestToken>[2];
            _asTokensList[0] = new List<AutoSuggestToken>();
            _asTokensList[1] = new List<AutoSuggestToken>();
            Complete = false;
            Success = false;
            ProcessedString = "";
            CursorPosition = 0;
        }

        /// <summary>
        /// Read in a property record and dataspec.  
        /// Initialise the token supplier with the string in question
        /// </summary>
        /// <param name="propertyRecord"></param>
        /// <param name="dataSpec"></param>
        /// <param name="stringToParse"></param>
        /// <param name="cursorPos"></param>
        public void Initialise(PropertyRecord propertyRecord, DataSpec dataSpec, string stringToParse, uint cursorPos)
        {
            // On a null record or dataspec the call returns at once, so the previous state,
            // including Complete and Success, stays as it was.
            if (propertyRecord == null || dataSpec == null) return;
            _propertyRecord = propertyRecord;
            _dataSpec = dataSpec;
            // State is reset before parsing so a failed or empty parse never leaves tokens or text
            // from an earlier call.
            _uiTokensList.Clear();
            _asTokensList[0].Clear();
            _asTokensList[1].Clear();
            Complete = false;
            Success = false;
            ProcessedString = "";
            CursorPosition = 0;
            // The list is passed by ref, so the tokenizer may replace the list instance as well as
            // fill it.
            if (UITokenizer.SetUpAndParseTokens(ref _uiTokensList, stringToParse, cursorPos, Separators))
            {
                if (_uiTokensList.Any())
                {
                    // Unit tokens are only combined when the parse succeeded and produced at least
                    // one token.
                    UITokenizer.CombineUnitTokensInParsedList(ref _uiTokensList);
                    // ProcessedString and CursorPosition are only set here, so they stay at "" and
                    // 0 when the parse fails or yields no tokens.
                    ProcessedString = stringToParse;
                    CursorPosition = cursorPos;
                }
            }
            Complete = true;
            // Success needs the stored text and cursor to match the input. An empty input with
            // cursor 0 also matches the reset values, so it counts as a success with no tokens.
            if (Complete && stringToParse.Equals(ProcessedString) && cursorPos.Equals(CursorPosition)) 
                Success = true;
        }

        /// <summary>
        /// Indicate whether the token generator has completed
        /// </summary>
        public bool Complete { get; internal set; }
        /// <summary>
        /// Indicate whether the token generator 
        /// has completed without error
        /// </summary>
        public bool Success { get; internal set; }
        /// <summary>
        /// Retrieve the parsed string
        /// </summary>
        public string ProcessedString { get; internal set; }
        /// <summary>
        /// Retrieve the cursor position
        /// </summary>
        public uint CursorPosition { get; internal set; }

        /// <summary>
        /// Accepts a list of valid strings to compare against, 
        /// compares those with the last token only (if it exists) 
        /// and generates tokens where there is mismatch with 
        /// the valid strings that should warrant review against 
        /// the subset of validStrings that partially match (the validated list)
        /// </summary>
        /// <param name="validStrings"></param>
        public void ProcessAutoSuggestions(IEnumerable<string> validStrings)
        {
            // Complete is false while the suggestion lists are rebuilt and true again afterwards,
            // even when nothing is processed.
            Complete = false;
            var list = _uiTokensList;
            // With no successful parse or no tokens, the earlier suggestion lists are kept rather
            // than cleared.
            if (Success && list.Any())
            {
                _asTokensList[0].Clear();
                _asTokensList[1].Clear();
                AutoSuggest.ProcessStringSuggestions(list, Separators, validStrings,
                    ref _asTokensList[0], ref _asTokensList[1]);
            }
            Complete = true;
        }

        /// <summary>
        /// Based upon context, return a set (list) of autosuggest
        /// tokens that represent possible property options, given
        /// the string that has been input.
        /// </summary>
        /// <returns></returns>
        public List<AutoSuggestToken> RetrievePropertyTokens()
        {
            // The live internal list is returned, so the next ProcessAutoSuggestions call will
            // change what the caller holds.
            return _asTokensList[0];
        }

        /// <summary>
        /// Based upon context, return a set (list) of autosuggest
        /// tokens that represent comparison strings, given a context.
        /// </summary>
        /// <returns></returns>
        public List<AutoSuggestToken> RetrieveSuggestionTokens()
        {
            return _asTokensList[1];
        }

        /// <summary>
        /// Return the tokens that represent the string in question
        /// </summary>
        /// <returns></returns>
        public List<UIToken> RetrieveUiTokens()
        {
            // The live internal list is returned; the next Initialise clears or replaces it.
            return _uiTokensList;
        }
    }
}
