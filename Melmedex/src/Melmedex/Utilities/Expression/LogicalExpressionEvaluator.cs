/*
 * Generic base that binds one shared Parser to overridable And and Or operations and a per-call
 * name resolver, then returns the parser's result cast to T.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Utilities.Expression
{
	public abstract class LogicalExpressionEvaluator<T>
	{
		public delegate T TokenDefiner(String token);

		public LogicalExpressionEvaluator()
		{
			_parser = new Parser();
			_parser.OpAnd = (Object a, Object b) =>
			{
				return (T)OpAnd(a, b);
			};
			_parser.OpOr = (Object a, Object b) =>
			{
				return (T)OpOr(a, b);
			};
		}

		public T Evaluate(String expr, Dictionary<string, T> scope)
		{
			// Lookup is replaced on every call, so the parser resolves names against the scope of
			// the latest Evaluate; a name missing from the dictionary throws KeyNotFoundException.
			_parser.Lookup = (String code) => { return scope[code]; };
			Parser p = _parser.Parse(expr);
			return (T)p.Result;
		}

		public T Evaluate(String expr, TokenDefiner definer)
		{
			_parser.Lookup = (String code) => { return definer(code); };
			Parser p = _parser.Parse(expr);
			return (T)p.Result;
		}

		protected virtual Object OpAnd(Object a, Object b)
		{
			return null;
		}

		protected virtual Object OpOr(Object a, Object b)
		{
			return null;
		}

		private Parser _parser;
	}
}
