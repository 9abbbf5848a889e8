/*
 * Parses and evaluates one expression by recursive descent, with one instance per text and nesting
 * level. Sum handles + and -, Product handles * and /, Power handles a right-associative ^, Unary
 * handles signs, and Atom handles numbers, parentheses, function calls, pi and names. Every method
 * advances the shared position _pos through _text, and Take skips white space before each token. A
 * name whose expression holds text is evaluated by a new evaluator one level deeper, so a chain of
 * references past 64 levels stops with an ArgumentException. Unit arithmetic goes through
 * UnitsManager as SI factors and dimension exponents.
 */
using System;
using System.Globalization;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.Units;

namespace Melmedex.Core.Expressions
{
    /// <summary>
    /// Evaluates an arithmetic expression over quantities: numbers with optional units ("3 mm"),
    /// names of other expressions, + - * / ^, parentheses and sqrt, abs, sin, cos, tan. Sums take
    /// the unit of their left operand; products and quotients come out in SI units.
    /// </summary>
    internal class ExpressionEvaluator
    {
        private readonly string _text;
        private readonly IExpressionScopeProvider _scope;
        /// <summary>
        /// How many named expressions deep this evaluation is; Evaluate refuses to go past 64.
        /// </summary>
        private readonly int _depth;
        private int _pos;

        private ExpressionEvaluator(string text, IExpressionScopeProvider scope, int depth)
        {
            _text = text;
            _scope = scope;
            _depth = depth;
        }

        /// <summary>Evaluates text; throws FormatException on a syntax error and ArgumentException when it cannot be evaluated.</summary>
        public static Quantity Evaluate(string text, IExpressionScopeProvider scope, int depth = 0)
        {
            if (depth > 64)
                throw new ArgumentException("The expression refers to itself.");
            var e = new ExpressionEvaluator(text, scope, depth);
            Quantity q = e.Sum();
            // Anything left after the top-level sum, other than white space, is a syntax error: "2
            // 3" stops after 2 and reports Unexpected '3'.
            e.Skip();
            if (e._pos < text.Length)
                throw new FormatException("Unexpected '" + text.Substring(e._pos) + "'.");
            return q;
        }

        private void Skip()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
        }

        /// <summary>
        /// Skips white space first and consumes the character only when it matches, so a failed
        /// Take leaves just the blanks consumed.
        /// </summary>
        private bool Take(char c)
        {
            Skip();
            if (_pos < _text.Length && _text[_pos] == c)
            {
                _pos++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Left-associative: 10 - 3 - 2 is (10 - 3) - 2 = 5.
        /// </summary>
        private Quantity Sum()
        {
            Quantity left = Product();
            while (true)
            {
                if (Take('+')) left = Add(left, Product(), 1);
                else if (Take('-')) left = Add(left, Product(), -1);
                else return left;
            }
        }

        private Quantity Product()
        {
            Quantity left = Power();
            while (true)
            {
                if (Take('*')) left = Multiply(left, Power(), 1);
                else if (Take('/')) left = Multiply(left, Power(), -1);
                else return left;
            }
        }

        /// <summary>
        /// The exponent is parsed by Power itself, so 2^3^2 is 2^9 = 512; a leading minus is
        /// applied in Unary before ^, so -2^2 is (-2)^2 = 4.
        /// </summary>
        private Quantity Power()
        {
            Quantity b = Unary();
            if (!Take('^'))
                return b;
            Quantity e = Power();
            if (!string.IsNullOrEmpty(e.Unit))
                throw new ArgumentException("An exponent cannot have a unit.");
            double si; int[] dim;
            // The power is taken in SI: with mm as 0.001 m, 2 mm ^ 2 becomes 0.002 squared, with
            // the length exponent doubled to 2.
            ToSi(b, out si, out dim);
            // A unitless base may take any real power, but a base with a unit needs a whole
            // exponent because dimension exponents are integers.
            if (Array.Exists(dim, d => d != 0) && e.Value != Math.Round(e.Value))
                throw new ArgumentException("A quantity with a unit can only be raised to a whole power.");
            for (int i = 0; i < dim.Length; i++)
                dim[i] *= (int)e.Value;
            return new Quantity(Math.Pow(si, e.Value), UnitsManager.SiUnit(dim));
        }

        private Quantity Unary()
        {
            // A leading minus negates the value and keeps the unit; a leading plus is dropped.
            if (Take('-'))
            {
                Quantity q = Unary();
                return new Quantity(-q.Value, q.Unit);
            }
            Take('+');
            return Atom();
        }

        private Quantity Atom()
        {
            Skip();
            if (Take('('))
            {
                Quantity q = Sum();
                if (!Take(')'))
                    throw new FormatException("Missing ')'.");
                return q;
            }
            // A token that starts with a digit or a dot is a number, so .5 reads as 0.5.
            if (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                return Number();
            string name = Name();
            if (name == null)
                throw new FormatException(_pos < _text.Length ? "Unexpected '" + _text[_pos] + "'." : "The expression is incomplete.");
            // A name followed by '(' is a call with exactly one argument.
            if (Take('('))
            {
                Quantity arg = Sum();
                if (!Take(')'))
                    throw new FormatException("Missing ')'.");
                return Function(name, arg);
            }
            // pi is checked before the scope, so a named expression called pi is never reached
            // here.
            if (name == "pi")
                return new Quantity(Math.PI);
            ExpressionCore named = _scope?.GetNamedExpression(name);
            if (named == null)
                throw new ArgumentException("Unknown name '" + name + "'.");
            // A named expression with no expression text contributes its stored value, turned into
            // a quantity by AsQuantity.
            if (!named.HasExpression)
                return AsQuantity(named.Value);
            return Evaluate(named.ExpressionString, _scope, _depth + 1);
        }

        private string Name()
        {
            int start = _pos;
            // A name is made of letters, digits and underscores and cannot start with a digit; a
            // leading digit gives null.
            while (_pos < _text.Length && (char.IsLetterOrDigit(_text[_pos]) || _text[_pos] == '_') && !(start == _pos && char.IsDigit(_text[_pos])))
                _pos++;
            return _pos > start ? _text.Substring(start, _pos - start) : null;
        }

        private Quantity Number()
        {
            int start = _pos;
            while (_pos < _text.Length && (char.IsDigit(_text[_pos]) || _text[_pos] == '.'))
                _pos++;
            // An exponent is taken only when e or E is followed by a digit, or by a sign and a
            // digit, so 3e-2 is 0.03 while in 3em the e is left for the unit scan.
            if (_pos < _text.Length && (_text[_pos] == 'e' || _text[_pos] == 'E') && _pos + 1 < _text.Length && (char.IsDigit(_text[_pos + 1]) || ((_text[_pos + 1] == '-' || _text[_pos + 1] == '+') && _pos + 2 < _text.Length && char.IsDigit(_text[_pos + 2]))))
            {
                _pos += 2;
                while (_pos < _text.Length && char.IsDigit(_text[_pos]))
                    _pos++;
            }
            double value;
            // The scan accepts any number of dots, so 1.2.3 fails here as not a number.
            if (!double.TryParse(_text.Substring(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException("'" + _text.Substring(start, _pos - start) + "' is not a number.");
            // A unit may follow the number: the longest run of unit characters that is a known unit.
            int unitStart = _pos;
            // At most one space may separate a number from its unit: in "3  mm" the unit scan
            // finds nothing, and Evaluate then reports mm as unexpected.
            if (unitStart < _text.Length && _text[unitStart] == ' ')
                unitStart++;
            int end = unitStart;
            while (end < _text.Length && (char.IsLetterOrDigit(_text[end]) || "^/*_".IndexOf(_text[end]) >= 0))
                end++;
            // The run may contain ^ / * so that compound units can be read. The longest run is
            // tried first, then shortened one character at a time, so in "3 mm*Width" the whole
            // run is tried before mm.
            for (; end > unitStart; end--)
            {
                string unit = _text.Substring(unitStart, end - unitStart);
                // A candidate must start with a letter and must not be the name of an expression
                // in scope.
                if (char.IsLetter(unit[0]) && UnitsManager.IsValidUnit(unit) && _scope?.GetNamedExpression(unit) == null)
                {
                    _pos = end;
                    return new Quantity(value, unit);
                }
            }
            return new Quantity(value);
        }

        private static Quantity Function(string name, Quantity arg)
        {
            switch (name)
            {
                // sqrt works in SI and needs even dimension exponents, so an area gives a length
                // while a plain length fails.
                case "sqrt": return Pow(arg, 0.5);
                case "abs": return new Quantity(Math.Abs(arg.Value), arg.Unit);
                // An argument without a unit is taken as radians; one with a unit is converted to
                // rad. The result has no unit.
                case "sin": return new Quantity(Math.Sin(Angle(arg)));
                case "cos": return new Quantity(Math.Cos(Angle(arg)));
                case "tan": return new Quantity(Math.Tan(Angle(arg)));
            }
            throw new ArgumentException("Unknown function '" + name + "'.");
        }

        private static double Angle(Quantity q) => string.IsNullOrEmpty(q.Unit) ? q.Value : UnitsManager.ConvertUnit(q.Value, q.Unit, "rad");

        private static Quantity Pow(Quantity q, double power)
        {
            double si; int[] dim;
            ToSi(q, out si, out dim);
            if (Array.Exists(dim, d => d % 2 != 0))
                throw new ArgumentException("The square root of '" + q.Unit + "' has no unit.");
            for (int i = 0; i < dim.Length; i++)
                dim[i] = (int)(dim[i] * power);
            return new Quantity(Math.Pow(si, power), UnitsManager.SiUnit(dim));
        }

        private static Quantity Add(Quantity a, Quantity b, int sign)
        {
            // When one side has no unit, the values are added as they stand and the other side's
            // unit is kept, so 2 + 3 mm is 5 mm.
            if (string.IsNullOrEmpty(a.Unit) || string.IsNullOrEmpty(b.Unit))
                return new Quantity(a.Value + sign * b.Value, string.IsNullOrEmpty(a.Unit) ? b.Unit : a.Unit);
            try
            {
                // Otherwise b is converted into a's unit, so 1 m + 20 cm is 1.2 m.
                return new Quantity(a.Value + sign * UnitsManager.ConvertUnit(b.Value, b.Unit, a.Unit), a.Unit);
            }
            catch (UnitsManagerException e)
            {
                // Incompatible units become an ArgumentException, which ExpressionCore records as
                // an error that is not a syntax error.
                throw new ArgumentException(e.Message, e);
            }
        }

        private static Quantity Multiply(Quantity a, Quantity b, int sign)
        {
            // Dividing or multiplying by a unitless value keeps the left unit, and so does a
            // unitless left side multiplied by b. Every other case, such as 1 / (2 mm), goes
            // through SI.
            if (string.IsNullOrEmpty(b.Unit))
                return new Quantity(sign > 0 ? a.Value * b.Value : a.Value / b.Value, a.Unit);
            if (string.IsNullOrEmpty(a.Unit) && sign > 0)
                return new Quantity(a.Value * b.Value, b.Unit);
            double sa, sb; int[] da, db;
            ToSi(a, out sa, out da);
            ToSi(b, out sb, out db);
            // Dimension exponents add for products and subtract for quotients.
            for (int i = 0; i < da.Length; i++)
                da[i] += sign * db[i];
            return new Quantity(sign > 0 ? sa * sb : sa / sb, UnitsManager.SiUnit(da));
        }

        private static void ToSi(Quantity q, out double value, out int[] dim)
        {
            double factor;
            // An unknown unit becomes an ArgumentException.
            if (!UnitsManager.TryParseUnit(q.Unit, out factor, out dim))
                throw new ArgumentException("Unknown unit '" + q.Unit + "'.");
            value = q.Value * factor;
        }

        /// <summary>
        /// Quantities pass through unchanged. Other convertible values, except strings, become
        /// unitless numbers, so an int 5 gives 5. Strings, null and anything else are rejected.
        /// </summary>
        internal static Quantity AsQuantity(object value)
        {
            if (value is Quantity)
                return (Quantity)value;
            if (value is IConvertible && !(value is string))
                return new Quantity(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            throw new ArgumentException("'" + value + "' is not a number.");
        }
    }
}
