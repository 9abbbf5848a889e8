using System;

namespace Melmedex.Utilities.Expression
{
	/// <summary>
	/// The scanner the generated <see cref="Parser"/> reads its tokens from. Parentheses stand alone; any other run of
	/// characters up to white space or a parenthesis is a word: "and" / "&amp;&amp;" and "or" / "||" (case ignored) are
	/// the operators, every other word is a CODE token whose text the parser looks up.
	/// </summary>
	public class Scanner : ScanBase
	{
		private string _source;
		private int _pos;

		public void SetSource(string source, int offset)
		{
			_source = source;
			_pos = offset;
		}

		public override int yylex()
		{
			while (_pos < _source.Length && char.IsWhiteSpace(_source[_pos]))
				_pos++;
			if (_pos >= _source.Length)
				return (int)Tokens.EOF;
			char c = _source[_pos];
			if (c == '(' || c == ')')
			{
				_pos++;
				return (int)(c == '(' ? Tokens.LPAR : Tokens.RPAR);
			}
			int start = _pos;
			while (_pos < _source.Length && !char.IsWhiteSpace(_source[_pos]) && _source[_pos] != '(' && _source[_pos] != ')')
				_pos++;
			string word = _source.Substring(start, _pos - start);
			if (word == "&&" || word.Equals("and", StringComparison.OrdinalIgnoreCase))
				return (int)Tokens.AND;
			if (word == "||" || word.Equals("or", StringComparison.OrdinalIgnoreCase))
				return (int)Tokens.OR;
			yylval.sVal = word;
			return (int)Tokens.CODE;
		}

		/// <summary>
		/// A syntax error ends the evaluation: the expression has no value.
		/// </summary>
		public override void yyerror(string format, params object[] args)
		{
			throw new FormatException(string.Format("'{0}': {1}", _source, args.Length == 0 ? format : string.Format(format, args)));
		}
	}
}
