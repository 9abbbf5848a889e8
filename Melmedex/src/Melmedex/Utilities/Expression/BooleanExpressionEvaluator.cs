/*
 * Evaluates logical expressions over Boolean values with && and ||. EvaluateConstant resolves
 * names only through the eight fixed true and false spellings listed below.
 */
using System;
using System.Collections.Generic;

namespace Melmedex.Utilities.Expression
{
	public class BooleanExpressionEvaluator : LogicalExpressionEvaluator<Boolean>
	{
		public BooleanExpressionEvaluator() : base()
		{
		}

		public bool EvaluateConstant(String expr)
		{
			return Evaluate(expr, this.GetConstantScope());
		}

		/// <summary>
		/// The parser hands over both operands already evaluated, so &amp;&amp; skips no work here;
		/// a non-Boolean operand throws InvalidCastException.
		/// </summary>
		protected override Object OpAnd(Object a, Object b)
		{
			return (Boolean)a && (Boolean)b;
		}

		protected override Object OpOr(Object a, Object b)
		{
			return (Boolean)a || (Boolean)b;
		}

		/// <summary>
		/// Any other name is absent from this scope, so looking it up throws KeyNotFoundException.
		/// </summary>
		private Dictionary<String, Boolean> GetConstantScope()
		{
			Dictionary<String, Boolean> scope = new Dictionary<string, bool>();
			foreach (string trueToken in constTrueTokens)
			{
				scope[trueToken] = true;
			}
			foreach (string falseToken in constFalseTokens)
			{
				scope[falseToken] = false;
			}
			return scope;
		}

		private static readonly String[] constTrueTokens = { "T", "True", "t", "true" };
		private static readonly String[] constFalseTokens = { "F", "False", "f", "false" };
	}
}
