using System;

namespace Melmedex.Utilities
{
   public class Tokenizer
   {
      #region Protected Members

      /// <summary>
      /// Result kind of GetEscapedChar: notescape for a plain character, legal for a recognized
      /// backslash sequence, illegal for a backslash followed by an unrecognized character.
      /// </summary>
      protected enum EscapedChar
      {
         notescape = 0,
         legal = 1,
         illegal = 2,
      };

      /// <summary>
      /// _expidx is the read position shared by every scanning method; GetToken treats any index at
      /// or past the end as end of input.
      /// </summary>
      protected string _expression = string.Empty;
      protected string _token = string.Empty;
      protected int _expidx;
      /// <summary>
      /// Set by InitProperties and again after whitespace is skipped; only PutBack reads it.
      /// </summary>
      private int _tokenStart;
      /// <summary>
      /// Only ConsumeChar sets this; the numeric fields are filled by the parse steps in GetToken.
      /// </summary>
      protected char _asChar;
      protected long _asInteger;
      protected double _asDouble;
      protected string _asString = string.Empty;
      protected TokenClass _tokenClass;

      #endregion

      #region Public Static Functions

      /// <summary>
      /// Maps a token class to a display name; any value without a case here yields "Unknown".
      /// </summary>
      static public string ClassOfTokenAsString(TokenClass iTok)
      {
         switch (iTok)
         {
            case TokenClass.C_COMMENT:
               return "C style comment";

            case TokenClass.CHAR:
               return "Char";

            case TokenClass.COMMENT:
               return "C++ style comment";

            case TokenClass.NAME:
               return "Identifier";

            case TokenClass.INTEGER:
               return "Integer";

            case TokenClass.FLOAT:
               return "Float";

            case TokenClass.DELIMITER:
               return "Delimiter";

            case TokenClass.NONE:
               return "End-of-tokens";

            case TokenClass.STRING:
               return "String";

            default:
               return "Unknown";
         }
      }
      #endregion


      #region Properties

      public string Expression
      {
         get
         {
            return _expression;
         }

         set
         {
            // The cursor must be zeroed before InitProperties, which copies it into _tokenStart,
            // so PutBack on a fresh expression returns to 0.
            _expidx = 0;
            _expression = value;
            InitProperties();
         }
      }

      public int CurrentIndex
      {
         get
         {
            return _expidx;
         }

         set
         {
            // The value becomes the next read position as given, which can re-scan or skip text.
            _expidx = value;
         }
      }

      public string Token
      {
         get
         {
            return _token;
         }
      }

      public TokenClass ClassOfToken
      {
         get {
            return _tokenClass;
         }
      }

      public char AsChar
      {
         get
         {
            return _asChar;
         }
      }

      public string AsString
      {
         get
         {
            return _asString;
         }
      }

      public long AsInteger
      {
         get
         {
            return _asInteger;
         }
      }

      public double AsDouble
      {
         get
         {
            return _asDouble;
         }
      }

      /// <summary>
      /// Returns up to 10 characters on each side of the cursor, clipped to the cursor's line, for
      /// error messages; e.g. 30 characters with no newline and cursor 15 gives Substring(5, 20),
      /// and cursor 4 gives Substring(0, 14).
      /// </summary>
      public string AtOrNear
      {
         get {
            string eol = Environment.NewLine;

            // BOL is the index of the newline sequence itself, not the character after it, so the
            // excerpt can begin with that newline.
            int BOL = _expression.LastIndexOf(eol, _expidx);
            if (BOL < 0)
               BOL = 0;
            // The next newline at or after the cursor bounds the end; it is excluded because
            // Substring stops before EOL.
            int EOL = _expression.IndexOf(eol, _expidx);
            if (EOL < 0)
               EOL = _expression.Length;

            int start = (_expidx < 10 ? 0 : _expidx - 10);
            if (start < BOL)
               start = BOL;

            int end = (_expidx + 10 >= _expression.Length ?
               _expression.Length : _expidx + 10);
            if (end > EOL)
               end = EOL;

            return _expression.Substring(start, end - start);
         }
      }

      #endregion


      #region Core Members

      /// <summary>
      /// Clears every per-token result so values from the previous token never leak into the next
      /// one, and marks the current cursor as the token start.
      /// </summary>
      private void InitProperties()
      {
         _token = string.Empty;
         _tokenClass = TokenClass.NONE;
         _asChar = '\0';
         _asString = string.Empty;
         _asDouble = 0.0;
         _asInteger = 0;
         _tokenStart = _expidx;
      }


      /// <summary>
      /// In the base class this just forwards to GetToken; CTokenizer overrides it to skip comment
      /// tokens.
      /// </summary>
      public virtual TokenClass GetNextToken()
      {
         return GetToken();
      }


      public virtual TokenClass GetToken()
      {
         InitProperties();
         char cur = '\0';
         // When input runs out, cur holds the last whitespace character; the end-of-input test
         // below returns before cur is used.
         while (_expidx < _expression.Length)
         {
            cur = _expression[_expidx];
            if (!Char.IsWhiteSpace(cur))
               break;
            _expidx++;
         }
         // Re-recorded after skipping, because InitProperties stored the position before the
         // whitespace.
         _tokenStart = _expidx;

         if (_expidx >= _expression.Length)
            return TokenClass.NONE;

         // This is to handle the special case of a FP literal
         // which starts with a "decimal" point
         bool non_int_fp = false;    // will identify non-integer FP
         // '.' is in the delimiter list, so only a dot followed by a digit is treated as a number:
         // ".5" becomes FLOAT 0.5, while ".x" or a trailing "." stays a DELIMITER.
         if (cur == '.')
         {
            int i = _expidx + 1;
            if (i < _expression.Length)
            {
               char next = _expression[i];
               if (Char.IsDigit(next))
                  non_int_fp = true;
            }
         }

         if (IsDelim(cur) && !non_int_fp)
         {
            // Virtual so CTokenizer can turn quotes, backslashes and '/' into literals and
            // comments.
            return RecognizeDelimiter(cur);
         }

         // Everything up to the next delimiter joins the name, including digits and any
         // non-delimiter symbol; "foo_1+2" yields "foo_1" and leaves the cursor on '+' for the
         // next call.
         if (Char.IsLetter(cur) || cur == '_')
         {
            // Identifier
            while(!IsDelim(cur))
            {
               _token += cur.ToString();
               if (_expidx < _expression.Length - 1)
                  cur = _expression[++_expidx];
               else
               {
                  // At the last character the cursor still moves to the end, so the next call
                  // reports NONE.
                  ++_expidx;
                  break;
               }
            }

            _tokenClass = TokenClass.NAME;
            return _tokenClass;
         }

         if (Char.IsDigit(cur) | non_int_fp)
         {
            // Possibly a numeric expression!
            bool is_hex = false;
            string xprefix = string.Empty;
            // A leading "0x" or "0X" switches to hex only when at least one character follows; a
            // bare "0x" at the end is scanned as plain text and ends up a NAME.
            if (cur == '0')
            {
               int i = _expidx + 1;
               if (i < _expression.Length)
               {
                  char next = _expression[i];
                  if ((next == 'x') || (next == 'X'))
                  {
                     if (_expidx + 2 < _expression.Length)
                     {
                        is_hex = true;
                        _expidx += 2;
                        cur = _expression[_expidx];
                        // The prefix is kept aside so long.Parse sees only the hex digits, and is
                        // restored into _token below.
                        xprefix = "0" + next;
                     }
                  }
               }
            }

            // Takes non-delimiters, every '.', and a '-' directly after an 'e' (non-hex only), so
            // "1e-5" is one token. A '+' exponent stops early: "1e+5" yields "1e". Repeated dots
            // are kept, so "1.2.3" is one token that parses as nothing and becomes a NAME.
            while(!IsDelim(cur) || (cur == '.') ||
               ((!is_hex) && (cur == '-') && (_token.ToLowerInvariant()[_token.Length - 1] == 'e')))
            {
               _token += cur.ToString();
               if (_expidx < _expression.Length - 1)
                  cur = _expression[++_expidx];
               else
               {
                  ++_expidx;
                  break;
               }
            }


            // This assures 'f' only gets consumed on a float or double
            if (!is_hex && _token.ToLowerInvariant().EndsWith("f"))
            {
               // Every trailing f/F is stripped before parsing: "2.5f" gives FLOAT 2.5 and "1ff"
               // gives 1.0. A token such as "12abf" throws here instead of becoming a NAME.
               if (!double.TryParse(_token.TrimEnd('F', 'f'),
                  System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                  System.Globalization.CultureInfo.InvariantCulture, out _asDouble))
                  throw new ApplicationException(
                     "Invalid floating-point number \"" + _token + "\"");
               _tokenClass = TokenClass.FLOAT;
               return _tokenClass;
            }

            // parsed becomes true once a parse succeeds. The attempts go hex, then Int64, then
            // double, and the first success decides the class.
            bool parsed = false;
            // E.g. "0x1F" gives INTEGER 31. The prefix goes back into _token before parsing, so
            // after a failed parse (e.g. "0xZZ") the later attempts see "0xZZ", fail too, and the
            // token ends as a NAME.
            if (is_hex)
            {
               try
               {
                  string literal = _token;
                  _token = xprefix + literal;
                  _asInteger = long.Parse(literal,
                     System.Globalization.NumberStyles.AllowHexSpecifier);
                  _tokenClass = TokenClass.INTEGER;
                  parsed = true;
               }
               catch {}
            }

            // Try to handle value as an integer
            if (!parsed)
            {
               try
               {
                  // Convert.ToInt64 throws on "3.5" (format) and on "99999999999999999999"
                  // (overflow). In both cases the double attempt below runs, giving FLOAT 3.5 and
                  // FLOAT 1E+20.
                  _asInteger = Convert.ToInt64(_token,
                     System.Globalization.CultureInfo.InvariantCulture);
                  parsed = true;
                  _tokenClass = TokenClass.INTEGER;
               }
               catch {}
            }

            // Try to handle value as a floating point
            if (!parsed)
            {
               try
               {
                  // The assignment inside the condition records whether the parse succeeded, so
                  // the NAME fallback below runs only if it failed.
                  if (parsed = double.TryParse(_token,
                     System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                     System.Globalization.CultureInfo.InvariantCulture, out _asDouble))
                     _tokenClass = TokenClass.FLOAT;
               }
               catch {}
            }

            // Value must be a name
            if (!parsed)
            {
               // A digit-led token that fits no number, e.g. "12abc", is returned as a NAME here;
               // CTokenizer turns that case into an error.
               _tokenClass = TokenClass.NAME;
               return _tokenClass;
            }

            return _tokenClass;
         }

         // Reached for a non-whitespace character that is not a delimiter, letter, underscore or
         // digit, and is not a dot before a digit.
         throw new ApplicationException("Unrecognized character " + cur);
      }
      /// <summary>
      /// Each delimiter is a one-character token, so "==" comes back as two '=' tokens.
      /// </summary>
      protected virtual TokenClass RecognizeDelimiter(char cur)
      {
         _token += cur.ToString();
         ++_expidx;

         _tokenClass = TokenClass.DELIMITER;
         return _tokenClass;
      }

      public bool ConsumeUntilEOL()
      {
         // Stops at '\n' only, so with "\r\n" line endings the collected text keeps its trailing
         // '\r'.
         return ConsumeUntilChar('\n');
      }


      public bool SkipToEOL()
      {
         return SkipToChar('\n');
      }


      public bool ConsumeUntilSemiColon()
      {
         return ConsumeUntilChar(';');
      }


      public bool SkipToSemiColon()
      {
         return SkipToChar(';');
      }


      /// <summary>
      /// Reads raw text from the cursor without skipping whitespace, excluding the stop character.
      /// The cursor is left on the stop character, so calling again at once returns an empty token.
      /// Returns false when the end is reached first; the text read so far is still in Token.
      /// </summary>
      public bool ConsumeUntilChar(char iStop)
      {
         InitProperties();
         _tokenClass = TokenClass.STRING;
         char cur;
         while(_expidx < _expression.Length)
         {
            cur = _expression[_expidx];
            if (cur == iStop)
               break;
            _token += cur;
            ++_expidx;
         }

         if (_expidx >= _expression.Length)
            return false;

         return true;
      }


      public bool SkipToChar(char iStop)
      {
         bool ok = ConsumeUntilChar(iStop);
         // Clearing afterwards also sets the token start to the stop character, so a PutBack after
         // a skip stays there.
         InitProperties();

         return ok;
      }


      /// <summary>
      /// Removes the characters from iStart up to but not including iEnd, clamping iEnd to the
      /// length; e.g. "abcdef" with (1, 3) becomes "adef". The cursor is not moved, so text after
      /// the cut shifts left under it.
      /// </summary>
      public void ClearBetween(int iStart, int iEnd)
      {
         if (iStart >= _expression.Length)
            return;
         if (iEnd >= _expression.Length)
            iEnd = _expression.Length;

         int cnt = iEnd - iStart;

         _expression = _expression.Remove(iStart, cnt);
      }


      /// <summary>
      /// Uses the same range rule as ClearBetween; an iEnd smaller than iStart makes Substring
      /// throw ArgumentOutOfRangeException.
      /// </summary>
      public string LiteralBetween(int iStart, int iEnd)
      {
         if (iStart >= _expression.Length)
            return string.Empty;
         if (iEnd >= _expression.Length)
            iEnd = _expression.Length;

         int cnt = iEnd - iStart;

         return _expression.Substring(iStart, cnt);
      }

      /// <summary>
      /// Compares only the cursor, so trailing whitespace counts as not at EOF even though GetToken
      /// would return NONE there.
      /// </summary>
      public bool AtEOF()
      {
         if (_expidx >= _expression.Length)
            return true;

         return false;
      }

      /// <summary>
      /// Rewinds to where the last token began, not to any whitespace skipped before
      /// it.
      /// </summary>
      public void PutBack()
      {
         // Only one level of undo: _tokenStart is not changed here, so a second PutBack lands on
         // the same spot, and the next GetToken reads the same token again.
         _expidx = _tokenStart;
         if (_expidx < 0)
            throw new ApplicationException(
               "Illegal token -- putting back more than in buffer.");
      }

      protected bool IsDelim(char iC)
      {
         // Whitespace, operators, brackets, both quote kinds and '.' end names and numbers; '_' is
         // absent, so underscores stay inside names.
         if (" \n\r\t+-/*%^=()[]{}!`~@#$&|\\<>,.?:;\"\'".IndexOf(iC) != -1)
            return true;

         return false;
      }


      /// <summary>
      /// Entered with the cursor on the opening quote, because GetEscapedChar reads the character
      /// after the cursor. The decoded character goes to _token and _asChar without quotes, e.g.
      /// '\n' (backslash, n) gives a newline.
      /// </summary>
      protected void ConsumeChar()
      {
         char oC;
         GetEscapedChar(out oC);

         _token += oC.ToString();
         _asChar = oC;

         // At least one more character must remain to hold the closing quote.
         if (_expidx >= _expression.Length - 1)
         {
            throw new ApplicationException (
               "Unterminated character constant");
         }

         GetEscapedChar(out oC);

         // Make sure char is terminted properly
         if (oC != '\'')
            throw new System.ApplicationException(
               "Illegal: character constant not terminated by \'");
         // The second read leaves the cursor on the closing quote; this steps past it.
         _expidx++;

         return;
      }


      /// <summary>
      /// Entered with _expidx on the opening quote. Appends decoded characters to _token, which
      /// starts with a quote, until an unescaped '"', then steps past it.
      /// </summary>
      protected void ConsumeString()
      {
         // The token keeps both quotes with escapes decoded; an escaped \" returns legal, not
         // notescape, so it stays inside the string.
         _token += "\"";


         while(_expidx < _expression.Length)
         {
            char oC;
            EscapedChar ec = GetEscapedChar(out oC);
            _token += oC.ToString();
            if (oC == '\"' && ec == EscapedChar.notescape)
            {
               _expidx++;
               return;
            }
         }

         throw new System.ApplicationException(
            "Unterminated string.");
      }


      /// <summary>
      /// Pre-increments: reads the character after the cursor and leaves the cursor on the last
      /// character consumed, two for an escape. An unknown escape such as "\q" consumes the 'q',
      /// yields a backslash and reports illegal. Only \0 is decoded among numeric forms, so "\012"
      /// gives NUL followed by plain '1' and '2'.
      /// </summary>
      protected virtual EscapedChar GetEscapedChar(out char oC)
      {
         oC = '\0';

         // First test for an escaped char
         if (_expidx >= _expression.Length - 1)
         {
            throw new ApplicationException (
               "Unterminated string or character constant");
         }
         oC = _expression[++_expidx];

         // A Non-escaped character
         if (oC != '\\')
            return EscapedChar.notescape;

         // An escaped character!
         if (_expidx >= _expression.Length - 1)
         {
            throw new ApplicationException (
               "Unterminated string or character constant");
         }
         EscapedChar ret = EscapedChar.legal;
         char next;
         next = _expression[++_expidx];
         switch (next)
         {
               // All C escaped characters
            case 'a':
               oC = '\a';
               break;

            case 'b':
               oC = '\b';
               break;

            case 'f':
               oC = '\f';
               break;

            case 'n':
               oC = '\n';
               break;

            case 'r':
               oC = '\r';
               break;

            case 't':
               oC = '\t';
               break;

            case 'v':
               oC = '\v';
               break;

            case '0':
               oC = '\0';
               break;

            case '\'':
               oC = '\'';
               break;

            case '"':
               oC = '"';
               break;

            case '\\':
               oC = '\\';
               break;

            default:
               oC = '\\';
               ret = EscapedChar.illegal;
               break;
         }

         return ret;
      }


      /// <summary>
      /// Peeks at the character after the cursor without moving it; returns false and '\0' when
      /// none remains.
      /// </summary>
      protected bool LookAhead(out char oNextChar)
      {
         if (_expidx + 1 >= _expression.Length)
         {
            oNextChar = '\0';
            return false;
         }

         oNextChar = _expression[_expidx + 1];
         return true;
      }
      #endregion
   }


   public class CTokenizer : Tokenizer
   {
      #region Core Methods


      /// <summary>
      /// Calls GetToken repeatedly until the result is not a comment, so callers of this method
      /// never see COMMENT or C_COMMENT.
      /// </summary>
      public override TokenClass GetNextToken()
      {
         TokenClass ni = TokenClass.NONE;

         do
         {
            ni = GetToken();

            if (ni == TokenClass.NONE)
               return ni;
         } while(ni == TokenClass.C_COMMENT || ni == TokenClass.COMMENT);

         return ni;
      }


      public override TokenClass GetToken()
      {
         TokenClass ni;
         ni = base.GetToken();

         if (ni != TokenClass.DELIMITER && ni != TokenClass.NAME)
            return ni;

         if (ni == TokenClass.NAME)
         {
            // E.g. "12abc" or a bare "0x" come back from the base scan as NAME and are rejected
            // here.
            if (Token.Length > 0 && Char.IsDigit(Token[0]))
               throw new ApplicationException(
                  "Illegal number \"" + Token + "\"");
            return ni;
         }

         // Special handing for C / C++ comments
         if (Token != "/")
            return ni;

         // Handle C++ Comment
         char next;
         // The cursor already sits just past the '/', since the delimiter path advanced it; a '/'
         // at the very end stays an operator.
         if (_expidx >= _expression.Length)
            return ni;

         next = _expression[_expidx];
         if (next == '/')
         {
            ConsumeCppComment();
            _tokenClass = TokenClass.COMMENT;
            return _tokenClass;
         }


         // Handle C Style Comment
         if (next == '*')
         {
            ConsumeCComment();
            _tokenClass = TokenClass.C_COMMENT;
            return _tokenClass;
         }

         // Must be a '/' which is an operator
         return ni;
      }


      /// <summary>
      /// A backslash is decoded as an escape, and the decoded character then goes through the quote
      /// checks and the one-character delimiter path below. So outside a string, backslash-n yields
      /// a DELIMITER holding a newline, and \" starts a string at the escaped quote.
      /// </summary>
      protected override TokenClass RecognizeDelimiter(char cur)
      {
         // Is it an escaped character?
         if (cur == '\\')
         {
            // Steps back so the pre-incrementing GetEscapedChar re-reads the backslash and decodes
            // the sequence after it; the cursor ends on the escaped character.
            --_expidx;
            if (GetEscapedChar(out cur) != EscapedChar.legal)
            {
               _token = "\\";
               _tokenClass = TokenClass.DELIMITER;
               return _tokenClass;
            }
         }


         // Is it a string?
         if (cur == '\"')
         {
            // The cursor is on the opening quote, which is what ConsumeString expects.
            ConsumeString();
            _tokenClass = TokenClass.STRING;
            return _tokenClass;
         }


         // Is it a char?
         if (cur == '\'')
         {
            ConsumeChar();
            _tokenClass = TokenClass.CHAR;
            return _tokenClass;
         }


         _token += cur.ToString();
         ++_expidx;

         _tokenClass = TokenClass.DELIMITER;
         return _tokenClass;
      }


      protected override EscapedChar GetEscapedChar(out char oC)
      {
         // Turns any unknown escape into an error, whether it occurs in a string, a char literal
         // or a bare backslash.
         EscapedChar ec = base.GetEscapedChar(out oC);

         if (ec == EscapedChar.illegal)
            throw new System.ApplicationException(
               "Illegal C escape sequence.");

         return ec;
      }


      /// <summary>
      /// Entered with the cursor on the second '/'. Reads up to and including '\n', so the newline
      /// is part of the comment text, then steps past it. Without a newline it consumes everything
      /// to the end of input.
      /// </summary>
      private void ConsumeCppComment()
      {
         _token = "//";

         char cur;
         while(_expidx < _expression.Length - 1)
         {
            cur = _expression[++_expidx];
            _token += cur.ToString();
            if (cur == '\n')
            {
               break;
            }
         }
         _expidx++;

         _tokenClass = TokenClass.COMMENT;
      }


      private void ConsumeCComment()
      {
         bool acceptable = false;
         _token = "/*";
         char cur;
         while (_expidx < _expression.Length - 1)
         {
            cur = _expression[++_expidx];
            _token += cur.ToString();
            if (_expidx == _expression.Length)
               break;
            if (cur == '*')
            {
               char next;
               if (LookAhead(out next) && next == '/')
               {
                  _token += next.ToString();
                  _expidx += 2;
                  acceptable = true;
                  break;
               }
            }
         }

         if (!acceptable)
         {
            throw new ApplicationException (
               "Illegal C style comment.  No Closing of comment found!");
         }
      }
      #endregion
   }
}
