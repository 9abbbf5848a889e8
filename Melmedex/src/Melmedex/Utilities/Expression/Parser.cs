/*
 * Evaluates a small grammar of names joined by two binary operators or wrapped in a three-symbol
 * form, while the inherited shift-reduce engine reduces each rule. Lookup turns each name into a
 * value, OpAnd and OpOr combine values, and reducing rule 2 stores the final value in Result. All
 * three delegates must be set before Parse runs, because DoAction calls them directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities.Expression
{
	using System;
	using QUT.Gppg;
	using System.CodeDom.Compiler;
	using System.Collections.Generic;

	public class Parser : ShiftReduceParser<ValueType, LexLocation>
	{
		public delegate object CodeEvaluator(String code);
		public delegate object Op(object a, object b);

		/// <summary>
		/// Passes no scanner to the base and attaches one here; Parse later casts it back to
		/// Scanner to set the source.
		/// </summary>
		public Parser() : base(null)
		{
			this.Scanner = new Scanner();
		}

		/// <summary>
		/// Returns this so the caller can read Result straight after parsing.
		/// </summary>
		public Parser Parse(String source)
		{
			((Scanner)Scanner).SetSource(source, 0);
			Parse();
			return this;
		}

		public object Result { get { return _result; } }

		public CodeEvaluator Lookup;
		public Op OpAnd;
		public Op OpOr;

		private Object _result;

		protected override void DoAction(int action)
		{
			switch (action)
			{
				case 2:
					// Rule 2 reduces the finished expression into the overall result.
					this._result = ValueStack[ValueStack.Depth - 1].oVal;
					break;
				case 3:
					CurrentSemanticValue.oVal = ValueStack[ValueStack.Depth - 2].oVal;
					break;
				case 4:
					// Rule 4 is expr 5 expr: depth-3 and depth-1 hold the two operand values, and
					// the token between them sits at depth-2.
					CurrentSemanticValue.oVal = OpAnd(ValueStack[ValueStack.Depth - 3].oVal, ValueStack[ValueStack.Depth - 1].oVal);
					break;
				case 5:
					CurrentSemanticValue.oVal = OpOr(ValueStack[ValueStack.Depth - 3].oVal, ValueStack[ValueStack.Depth - 1].oVal);
					break;
				case 6:
					// Rule 6 turns the scanned token's string into a value through Lookup.
					CurrentSemanticValue.oVal = Lookup(ValueStack[ValueStack.Depth - 1].sVal);
					break;
			}
		}

		protected override void Initialize()
		{
			base.InitSpecialTokens((int)Tokens.error, (int)Tokens.EOF);
			base.InitStates(states);
			base.InitRules(rules);
			base.InitNonTerminals(nonTerms);
		}

		/// <summary>
		/// Enum ToString yields the bare number when Tokens has no member for it, so a match means
		/// the terminal is shown as a character.
		/// </summary>
		protected override string TerminalToString(int terminal)
		{
			if (aliasses != null && aliasses.ContainsKey(terminal))
				return aliasses[terminal];
			else if (((Tokens)terminal).ToString() != terminal.ToString(System.Globalization.CultureInfo.InvariantCulture))
				return ((Tokens)terminal).ToString();
			else
				return CharToString((char)terminal);
		}


   #pragma warning disable 162
		#region States & Rules
		// Constant type declarations to encode state tables and rule tables:

		private static Dictionary<int, string> aliasses;

		/// <summary>
		/// Index 0 stays unused; rules 1 to 6 line up with the action numbers handled in DoAction.
		/// </summary>
		private static Rule[] rules = new Rule[7];
		private static State[] states = new State[12];
		private static string[] nonTerms = new string[] {"expr", "final", "$accept",};

		static Parser() {
		  states[0] = new State(new int[]{6,8,3,11},new int[]{-2,1,-1,3});
		  states[1] = new State(new int[]{2,2});
		  states[2] = new State(-1);
		  states[3] = new State(new int[]{5,4,4,6,2,-2});
		  states[4] = new State(new int[]{6,8,3,11},new int[]{-1,5});
		  states[5] = new State(-4);
		  states[6] = new State(new int[]{6,8,3,11},new int[]{-1,7});
		  states[7] = new State(new int[]{5,4,4,-5,2,-5,7,-5});
		  states[8] = new State(new int[]{6,8,3,11},new int[]{-1,9});
		  states[9] = new State(new int[]{7,10,5,4,4,6});
		  states[10] = new State(-3);
		  states[11] = new State(-6);

		  for (int sNdX = 0; sNdX < states.Length; sNdX++) states[sNdX].number = sNdX;

		  rules[1] = new Rule(-3, new int[]{-2,2});
		  rules[2] = new Rule(-2, new int[]{-1});
		  rules[3] = new Rule(-1, new int[]{6,-1,7});
		  rules[4] = new Rule(-1, new int[]{-1,5,-1});
		  rules[5] = new Rule(-1, new int[]{-1,4,-1});
		  rules[6] = new Rule(-1, new int[]{3});
		}
		#endregion
   #pragma warning restore 162
	}
}
