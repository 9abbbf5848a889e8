using System;
using System.Collections.Generic;
using System.Linq;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Expressions;
using Melmedex.Core.TokenProviders;
using Melmedex.Core.Units;

namespace Melmedex.UI.TokenSuppliers
{
  public class ExpressionSupplier : ITokenSupplier
  {
    // Tokenizer data
    private List<UIToken> _uiTokensList;

    // AutoComplete data
    private List<AutoCompleteToken> _acTokensList;
    /// <summary>
    /// Also used as the operator set for bracket completion and suggestions, so a change here
    /// alters both tokenizing and completion.
    /// </summary>
    private static readonly string[] Separators = {"+", "-", "*", "/", "(", ")", ">", "<", "[", "]", "^", "{", "}",
                                                     "%", "=", "\"", "'", ",", ".", "?", "!"};
    private static readonly string[] ExpressionOperators = Separators;
    
    // AutoSuggest data
    private List<AutoSuggestToken>[] _asTokensList;

    /// <summary>
    /// Constructor
    /// </summary>
    public ExpressionSupplier()
    {
      _uiTokensList = new List<UIToken>();
      _acTokensList = new List<AutoCompleteToken>();
      // Index 0 and 1 are the two suggestion lists filled by AutoSuggest; callers receive this
      // array as is.
      _asTokensList = new List<AutoSuggestToken>[2];
      _asTokensList[0] = new List<AutoSuggestToken>();
      _asTokensList[1] = new List<AutoSuggestToken>();

      Complete = false;  // Attributes that contains the status of the hint process: complete, success and successfully processed
      Success = false;
      ProcessedString = "";
      CursorPosition = 0;
    }

    /// <summary>
    /// Resets the state and parses the string into the UI token list
    /// </summary>
    /// <param name="stringToParse">The string that is being edited in the UI</param>
    /// <param name="cursorPos">The cursor position in the string</param>
    private void Initialise(ExpressionCore expressionCore, string stringToParse, uint cursorPos)
    {
      // On a null core the previous state is kept, including Success, so later steps may act on
      // stale tokens.
      if (expressionCore == null || expressionCore.ValueSpec == null)
      {
        return;
      }

      // Set up the processed string and tokens
      Complete = false;
      Success = false;
      ProcessedString = "";
      CursorPosition = 0;
      _uiTokensList.Clear();
      _acTokensList.Clear();
      _asTokensList[0].Clear();
      _asTokensList[1].Clear();

      try
      {
        // ProcessedString and CursorPosition are set only when parsing yields tokens; otherwise
        // they stay "" and 0 and Success stays false unless the input itself was "" at position 0.
        if (UITokenizer.SetUpAndParseTokens(ref _uiTokensList, stringToParse, cursorPos, Separators) && _uiTokensList.Any())
        {
          UITokenizer.CombineUnitTokensInParsedList(ref _uiTokensList);

          // Store the parse results in the local members
          ProcessedString = stringToParse;
          CursorPosition = cursorPos;
        }

        Complete = true;
        // Set the success variable
        if (Complete && (stringToParse.Equals(ProcessedString)) && (cursorPos.Equals(CursorPosition)))
        {
          Success = true;
        }
      }
      catch (System.Exception)
      {
        // Cannot build an initial UI tokens list
        Complete = false;
        Success = false;
      }
    }

    /// <summary>
    /// Were all substeps completed normally - used to check for caught exceptions in token building
    /// </summary>
    public bool Complete { get; private set; }

    /// <summary>
    /// Was the parse completely ok
    /// </summary>
    public bool Success { get; private set; }

    /// <summary>
    /// Processed string
    /// </summary>
    public string ProcessedString { get; private set; }

    /// <summary>
    /// Cursor position - end of processed string
    /// </summary>
    public uint CursorPosition { get; private set; }

    /// <summary>
    /// Generates the AutoComplete token list for brackets
    /// </summary>
    private void ProcessAutoCompleteBrackets()
    {
      // Get the control values
      Complete = false;
      try
      {
        List<UIToken> uiTokensList = _uiTokensList;
        // Every step runs only after a successful Initialise with at least one token; otherwise it
        // just marks Complete with the lists left cleared or stale.
        if (Success && (uiTokensList.Any()))
        {
          // Auto-Complete
          _acTokensList.Clear();
          AutoComplete.CompleteBrackets(uiTokensList, ExpressionOperators, ref _acTokensList);
        }

        // All steps are complete
        Complete = true;
      }
      catch (Exception)
      {
        Complete = false;
        Success = false;
      }
    }

    /// <summary>
    /// Generates the AutoComplete token list for units
    /// </summary>
    private void ProcessAutoCompleteUnits(ExpressionCore expressionCore)
    {
      // Get the control values
      Complete = false;
      try
      {
        List<UIToken> uiTokensList = _uiTokensList;
        if (Success && (uiTokensList.Any()))
        {
          // Auto-Complete
          _acTokensList.Clear();
          DataSpec valueSpec = expressionCore.ValueSpec;
          if (valueSpec.ExposedTypeHasUnit)
          {
            _acTokensList.Clear();
            string measurementType = valueSpec.GetQuantityName();
            // No quantity name means no unit, so unit completion is skipped.
            string valueUnit = string.IsNullOrEmpty(measurementType) ? "" : UnitsManager.GetQuantityUnitForUnitSystem(UnitsManager.GetUserUnitSystem(), measurementType);
            if (!string.IsNullOrEmpty(valueUnit))
            {
              string angleUnit = UnitsManager.GetQuantityUnitForUnitSystem(UnitsManager.GetUserUnitSystem(), "Angle");
              AutoComplete.CompleteUnits(expressionCore, uiTokensList, valueUnit, angleUnit, ref _acTokensList);
            }
          }
        }

        // All steps are complete
        Complete = true;
      }
      catch (Exception)
      {
        Complete = false;
        Success = false;
      }
    }

    private void ProcessAutoCompleteBracketsAndUnits(ExpressionCore expressionCore)
    {
      // Get the control values
      Complete = false;
      try
      {
        List<UIToken> uiTokensList = _uiTokensList;
        if (Success && (uiTokensList.Any()))
        {
          // Auto-Complete
          _acTokensList.Clear();
          AutoComplete.CompleteBrackets(uiTokensList, ExpressionOperators, ref _acTokensList);

          DataSpec valueSpec = expressionCore.ValueSpec;
          if (valueSpec.ExposedTypeHasUnit)
          {
            string measurementType = valueSpec.GetQuantityName();
            string valueUnit = string.IsNullOrEmpty(measurementType) ? "" : UnitsManager.GetQuantityUnitForUnitSystem(UnitsManager.GetUserUnitSystem(), measurementType);
            if (!string.IsNullOrEmpty(valueUnit))
            {
              string angleUnit = UnitsManager.GetQuantityUnitForUnitSystem(UnitsManager.GetUserUnitSystem(), "Angle");
              // Units are completed over the bracket completion output, not the parsed tokens, so
              // the bracket step must run first.
              AutoComplete.CompleteUnits(expressionCore, _acTokensList.Cast<UIToken>().ToList(), valueUnit, angleUnit, ref _acTokensList);
            }
          }
        }

        // All steps are complete
        Complete = true;
      }
      catch (Exception)
      {
        Complete = false;
        Success = false;
      }
    }

    /// <summary>
    /// Generates the Auto Suggestion token lists
    /// </summary>
    private void ProcessAutoSuggestions(ExpressionCore expressionCore, bool preloadValidSuggestions = true, bool replaceTrailingTokensBySuggestion = false)
    {
      // Get the control values
      Complete = false;
      try
      {
        List<UIToken> uiTokensList = _uiTokensList;
        if (Success && (uiTokensList.Any()))
        {
          // Auto-Suggestions
          _asTokensList[0].Clear();
          _asTokensList[1].Clear();

          string measurementType = null;
          string valueUnit = null;
          DataSpec valueSpec = expressionCore.ValueSpec;
          if (valueSpec.ExposedTypeHasUnit)
          {
            measurementType = valueSpec.GetQuantityName();
            valueUnit = string.IsNullOrEmpty(measurementType) ? "" : UnitsManager.GetQuantityUnitForUnitSystem(UnitsManager.GetUserUnitSystem(), measurementType);
          }

          AutoSuggest.ProcessExpressionSuggestions(uiTokensList, measurementType, ExpressionOperators, expressionCore, ref _asTokensList[0], ref _asTokensList[1],
            preloadValidSuggestions, replaceTrailingTokensBySuggestion);

          if (!string.IsNullOrEmpty(valueUnit))
          {
            // Units appear in suggestions wrapped in brackets, for example "m" is searched as
            // "[m]"; a miss sets the index to -1.
            valueUnit = '[' + valueUnit + ']';
            // DefaultSuggestionIndex is not reset when there is no unit, so it can keep the value
            // from an earlier call.
            DefaultSuggestionIndex = _asTokensList[1].Select((token) => token.TokenStr).ToList().IndexOf(valueUnit);
          }
        }

        // All steps are complete
        Complete = true;
      }
      catch (Exception)
      {
        Complete = false;
        Success = false;
      }
    }

    private void ProcessAutoSuggestionsForUnits(ExpressionCore expressionCore, int cursorStart, int cursorEnd)
    {
      // Get the control values
      Complete = false;
      try
      {
        List<UIToken> uiTokensList = _uiTokensList;
        if (Success && (uiTokensList.Any()))
        {
          // Auto-Suggestions
          _asTokensList[0].Clear();
          _asTokensList[1].Clear();

          string measurementType = null;
          DataSpec valueSpec = expressionCore.ValueSpec;
          if (valueSpec.ExposedTypeHasUnit)
          {
            measurementType = valueSpec.GetQuantityName();
          }

          // Throws when the selection lies beyond ProcessedString, for example after a failed
          // parse left it empty; the catch then clears Complete and Success.
          string unitString = ProcessedString.Substring(cursorStart, cursorEnd - cursorStart);
          AutoSuggest.ProcessUnitConversionSuggestions(uiTokensList, unitString, measurementType, ExpressionOperators, expressionCore, ref _asTokensList[0], ref _asTokensList[1]);

          if (!string.IsNullOrEmpty(unitString))
          {
            DefaultSuggestionIndex = _asTokensList[1].Select((token) => token.TokenStr).ToList().IndexOf(unitString);
          }
        }

        // All steps are complete
        Complete = true;
      }
      catch (Exception)
      {
        Complete = false;
        Success = false;
      }
    }

    /// <summary>
    /// Retrieve all the valid suggestions.
    /// </summary>
    public List<AutoSuggestToken> GetValidSuggestions(ExpressionCore expressionCore, AutoSuggestToken.EnumTokenType tokenType, bool includeFieldFunctionsOrVariables)
    {
      List<AutoSuggestToken> validSuggestions = new List<AutoSuggestToken>();
      if (expressionCore != null)
      {
        AutoSuggest.GetValidExpressionSuggestions(expressionCore, tokenType, includeFieldFunctionsOrVariables, ref validSuggestions);
      }

      return validSuggestions;
    }

    /// <summary>
    /// Retrieve an updated parsed ui token list if there were no major structural change required.
    /// </summary>
    /// <returns>List of UI tokens</returns>
    public List<UIToken> RetrieveUiTokens()
    {
      return _uiTokensList;
    }

    /// <summary>
    /// Retrieve an updated list of AutoSuggest tokens
    /// </summary>
    /// <returns>Lists of AutoSuggest tokens</returns>
    public List<AutoSuggestToken>[] RetrieveAutoSuggestTokens(ExpressionCore expressionCore, string stringToParse, string keyPressed, uint cursorPosStart, uint cursorPosEnd, bool preloadValidSuggestions = true)
    {
      return RetrieveAutoSuggestTokens(expressionCore, stringToParse, keyPressed, true, cursorPosStart, cursorPosEnd, preloadValidSuggestions);
    }

    public List<AutoSuggestToken>[] RetrieveAutoSuggestTokens(ExpressionCore expressionCore, string stringToParse, string keyPressed, bool replaceTrailingTokensBySuggestion, uint cursorPosStart, uint cursorPosEnd, bool preloadValidSuggestions = true)
    {
      // Pre-requisite validity check
      if (expressionCore == null || expressionCore.ValueSpec == null)
      {
        Complete = false;
        Success = false;
        return null;
      }

      try
      {
        // Check whether this call is a new one, and set the initial UI token list. Else, just update the existing list
        if (!_uiTokensList.Any() || !ProcessedString.Equals(stringToParse) || CursorPosition != cursorPosStart)
        {
          Initialise(expressionCore, stringToParse, cursorPosStart);
        }

        if (cursorPosStart == cursorPosEnd)
        {
          // No selection: process the expression suggestions
          ProcessAutoSuggestions(expressionCore, preloadValidSuggestions, replaceTrailingTokensBySuggestion);
        }
        else
        {
          // We have a selection - in that case, units are being modified.
          ProcessAutoSuggestionsForUnits(expressionCore, (int)cursorPosStart, (int)cursorPosEnd);
        }
      }
      catch (Exception)
      {
        // Invalid AS list building
        Complete = false;
        Success = false;
        return null;
      }

      return _asTokensList;
    }

    /// <summary>
    /// Retrieve an updated list of AutoComplete tokens
    /// </summary>
    public List<AutoCompleteToken> RetrieveAutoCompleteTokens(ExpressionCore expressionCore, string stringToParse, string keyPressed, uint cursorPosStart, uint cursorPosEnd)
    {
      // Pre-requisite validity check
      if (expressionCore == null || expressionCore.ValueSpec == null)
      {
        Complete = false;
        Success = false;
        return null;
      }


      bool atCursor = cursorPosStart == cursorPosEnd;
      // A selection parses from position 0, and no completion is produced for it; the previous
      // list is returned.
      uint cursorPos = (uint) (atCursor ? cursorPosStart : 0);
      try
      {
        // Check whether this call is a new one, and set the current string. Else, just update the existing list
        if (!_uiTokensList.Any() || !ProcessedString.Equals(stringToParse) || CursorPosition != cursorPos)
        {
          Initialise(expressionCore, stringToParse, cursorPos);
        }

        // No change in string -> no need to redo the ui token list

        if (atCursor)
        {
          // An empty or whitespace key falls through to unit completion; a null keyPressed throws
          // in Trim and returns null.
          if (!string.IsNullOrEmpty(keyPressed.Trim()) && "+-/*".Contains(keyPressed.Trim()))
          {
            ProcessAutoCompleteBracketsAndUnits(expressionCore);
          }
          else if (!string.IsNullOrEmpty(keyPressed.Trim()) && "([{".Contains(keyPressed.Trim()))
          {
            ProcessAutoCompleteBrackets();
          }
          else
          {
            ProcessAutoCompleteUnits(expressionCore);
          }
        }
      }
      catch (Exception)
      {
        // Invalid AutoCompleteToken list building
        Complete = false;
        Success = false;
        return null;
      }

      return _acTokensList;
    }

    public int DefaultSuggestionIndex
    {
      get;
      set;
    }
  }
}
