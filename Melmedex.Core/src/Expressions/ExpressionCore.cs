using System;
using System.Text.RegularExpressions;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;

namespace Melmedex.Core.Expressions
{
    /// <summary>
    /// A property value given either as a plain value or as an expression ("2 * Width + 3 mm"),
    /// or as an assignment that also names it ("Width = 20 mm"). The expression is evaluated
    /// against the named expressions of its scope; a failure is kept in Error.
    /// </summary>
    public class ExpressionCore
    {
        private static readonly Regex _assignment = new Regex(@"^\s*([A-Za-z_][A-Za-z0-9_]*)\s*=(?!=)(.*)$", RegexOptions.Singleline);
        private string _text;
        private object _value;

        public ExpressionCore(DataSpec valueSpec, IExpressionScopeProvider scopeProvider = null, string name = null)
        {
            ValueSpec = valueSpec;
            ScopeProvider = scopeProvider;
            Name = name;
            _value = valueSpec?.Default;
        }

        public DataSpec ValueSpec { get; }
        public IExpressionScopeProvider ScopeProvider { get; set; }
        public string Name { get; private set; }
        public ExpressionError Error { get; private set; }
        public bool HasError => Error != null;
        public bool IsSyntaxError => Error != null && Error.IsSyntaxError;
        public bool IsAnAssignment { get; private set; }
        /// <summary>The unit of the evaluated value; empty when it has none.</summary>
        public string ResultUnit => (_value as Quantity)?.Unit ?? string.Empty;
        /// <summary>The expression part of the text (the right-hand side of an assignment).</summary>
        public string ExpressionString { get; private set; }
        public bool HasExpression => !string.IsNullOrEmpty(ExpressionString);
        public bool HasExpressionOrAssignment => !string.IsNullOrEmpty(_text);
        /// <summary>True for expressions over field variables, which only a solver can evaluate; none are known here.</summary>
        public bool IsFieldExpression => false;

        public string ExpressionOrAssignment
        {
            get { return _text; }
            set
            {
                _text = value?.Trim();
                Match m = _text == null ? Match.Empty : _assignment.Match(_text);
                IsAnAssignment = m.Success;
                if (m.Success)
                    Name = m.Groups[1].Value;
                ExpressionString = m.Success ? m.Groups[2].Value.Trim() : _text;
                Error = null;
                ReEvaluate();
            }
        }

        /// <summary>The evaluated value; setting it drops the expression.</summary>
        public object Value
        {
            get { return _value; }
            set
            {
                _text = ExpressionString = null;
                IsAnAssignment = false;
                Error = null;
                _value = value;
                if (ValueSpec != null && value != null)
                {
                    try
                    {
                        _value = ValueSpec.Validate(value, (IExecutionContext)null);
                    }
                    catch (ValidationException e)
                    {
                        Error = new ExpressionError(e.Message, false);
                    }
                }
            }
        }

        public void ReEvaluate()
        {
            if (!HasExpression)
                return;
            try
            {
                _value = ToSpecValue(ExpressionEvaluator.Evaluate(ExpressionString, ScopeProvider));
                Error = null;
            }
            catch (FormatException e)
            {
                Error = new ExpressionError(e.Message, true);
            }
            catch (Exception e) when (e is ArgumentException || e is ValidationException || e is UnitsManagerException || e is InvalidCastException)
            {
                Error = new ExpressionError(e.Message, false);
            }
        }

        private object ToSpecValue(Quantity q)
        {
            if (ValueSpec == null)
                return string.IsNullOrEmpty(q.Unit) ? (object)q.Value : q;
            string quantityName = ValueSpec.GetQuantityName();
            if (ValueSpec.DataType == typeof(Quantity))
            {
                if (UnitsManager.IsValidQuantityName(quantityName))
                {
                    string userUnit = UnitsManager.GetUserUnitForQuantity(quantityName);
                    if (string.IsNullOrEmpty(q.Unit))
                        q = new Quantity(q.Value, userUnit);
                    else if (!UnitsManager.GetQuantityUnits(quantityName).Contains(q.Unit))
                        q = q.ConvertUnit(userUnit);
                }
                return ValueSpec.Validate(q, (IExecutionContext)null);
            }
            if (!string.IsNullOrEmpty(q.Unit))
                throw new ArgumentException("The value of this property has no unit, but the expression gives '" + q.Unit + "'.");
            return ValueSpec.Validate(q.Value, (IExecutionContext)null);
        }

        public void Reset()
        {
            _text = ExpressionString = null;
            IsAnAssignment = false;
            Error = null;
            _value = ValueSpec?.Default;
        }

        /// <summary>Makes this expression known by its name to the expressions of its scope.</summary>
        public void ApplyNamedExpression(IQueryContext context)
        {
            if (string.IsNullOrEmpty(Name))
                throw new InvalidOperationException("Only a named expression can be applied.");
            if (ScopeProvider == null)
                throw new InvalidOperationException("The expression '" + Name + "' has no scope.");
            ScopeProvider.SetNamedExpression(this);
        }

        public ExpressionCore Clone() => (ExpressionCore)MemberwiseClone();

        /// <summary>True when both hold the same text, or no text and the same value.</summary>
        public bool IsSameAs(ExpressionCore other) =>
            other != null && other._text == _text && (HasExpressionOrAssignment || Equals(other._value, _value));

        public override string ToString() => HasExpressionOrAssignment ? _text : Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
