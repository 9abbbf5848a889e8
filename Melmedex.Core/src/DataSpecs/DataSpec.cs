/*
 * Base of all property specs: it holds the spec's metadata and runs validation in three steps.
 * Validate first settles null, then calls ConvertToImplementationType, which subclasses override.
 * Any failure there that is not already a ValidationException is wrapped in one. Last it calls
 * CheckValue, where subclasses put their own rules. ChangeType is the shared converter that the
 * default conversion and several subclasses fall back on; it reads and writes strings in the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Melmedex.Core.Units;

namespace Melmedex.Core.DataSpecs
{
    /// <summary>
    /// Describes one property: its type, access, label, default and the rules its values must meet.
    /// Validate converts a value to the implementation type and throws a ValidationException for a
    /// value the spec does not accept.
    /// </summary>
    public abstract class DataSpec
    {
        /// <summary>
        /// _hasDefault tells "never set" apart from "set to null", so assigning null still
        /// overrides GetDataDefault.
        /// </summary>
        private object _default;
        private bool _hasDefault;
        private readonly HashSet<string> _translated = new HashSet<string>();

        public SpecAccess Access { get; set; } = SpecAccess.ReadWrite;
        public string Label { get; set; }
        public string Group { get; set; }
        public string Presentation { get; set; }
        public string Feature { get; set; }
        public SpecUsage Usage { get; set; }
        public ExposureType Exposure { get; set; }
        public PropertyFilterMode Filter { get; set; } = PropertyFilterMode.ProductSystem;
        public LicenseMode License { get; set; } = LicenseMode.All;
        public bool IsOptional { get; set; }
        public bool IsParameterizable { get; set; }
        public bool ExpressionAllowed { get; set; } = true;
        public bool ConfirmPropertyChange { get; set; }
        public bool RequiresDeferredCommit { get; set; }
        /// <summary>The value that marks "no value" (a number or a Quantity); null when there is none.</summary>
        public object UndefinedValue { get; set; }

        /// <summary>The type values of this spec have in the data model.</summary>
        public abstract Type DataType { get; }

        public virtual string TypeString => DataType.Name;

        /// <summary>
        /// A spec is read-only unless both the read and write bits are set: Read (1) gives 1 &amp;
        /// 3 = 1, read-only; UserWritable (7) gives 3, writable.
        /// </summary>
        public bool IsReadOnly => (Access & SpecAccess.ReadWrite) != SpecAccess.ReadWrite;

        public virtual bool TypeCanHandleExpressions => false;

        public virtual bool ExposedTypeHasUnit => false;

        public object Default
        {
            get { return _hasDefault ? _default : GetDataDefault(); }
            set { _default = value; _hasDefault = true; }
        }

        public bool HasDefault => _hasDefault;

        /// <summary>
        /// With no explicit default, value types get their zero value (0, false) and reference
        /// types get null.
        /// </summary>
        protected virtual object GetDataDefault() => DataType.IsValueType ? Activator.CreateInstance(DataType) : null;

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so arrays and the translated-property set are
        /// shared with the clone; OptionSpec and StructSpec override this to copy their own
        /// collections.
        /// </summary>
        public virtual DataSpec Clone() => (DataSpec)MemberwiseClone();

        /// <summary>Converts the value to the implementation type and checks it; throws ValidationException when it is refused.</summary>
        public virtual object Validate(object value, IExecutionContext context)
        {
            if (value == null)
            {
                // Null is refused only by a non-optional spec of a value type; reference-typed
                // specs accept null and skip CheckValue.
                if (DataType.IsValueType && !IsOptional)
                    throw new ValidationException((Label ?? TypeString) + ": a value is required.");
                return null;
            }
            object result;
            try
            {
                result = ConvertToImplementationType(value, context);
            }
            catch (Exception e) when (!(e is ValidationException))
            {
                // A conversion error such as FormatException becomes a ValidationException that
                // names the value and TypeString and keeps the cause as its inner exception; a
                // ValidationException thrown by the conversion passes through unchanged.
                throw new ValidationException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a valid {1}.", value, TypeString), e);
            }
            CheckValue(result);
            return result;
        }

        /// <summary>
        /// The query context is passed on only when it is also an IExecutionContext; otherwise
        /// conversion runs with a null context.
        /// </summary>
        public object Validate(object value, Commands.IQueryContext context) => Validate(value, context as IExecutionContext);

        /// <summary>Throws a ValidationException when a converted value breaks a rule of the spec.</summary>
        protected virtual void CheckValue(object value) { }

        public virtual object ConvertToImplementationType(object value, IExecutionContext context) => value == null ? null : ChangeType(value, DataType);

        public virtual object ConvertUserValueToImplementationType(object value, Commands.IQueryContext context) => ConvertToImplementationType(value, context as IExecutionContext);

        public virtual string ConvertToString(object value, IExecutionContext context) => (string)ChangeType(value, typeof(string));

        /// <summary>The value as the UI shows it; the data model type by default.</summary>
        public virtual object CopyToExposedType(object value) => value;

        public virtual Quantity GetQuantityFromExposedObject(object value) => value as Quantity;

        public virtual string GetQuantityName() => null;

        public virtual DataSpec GetSpecAtIndex(string member) => null;

        public virtual string MakeMemberPathFromStrings(string parentPath, string member) => StructSpec.MakeMemberPath(parentPath, member);

        /// <summary>
        /// Defaults are compared with Equals, so two distinct arrays that hold the same items make
        /// the specs not equivalent.
        /// </summary>
        public virtual bool IsEquivalentTo(DataSpec other) =>
            other != null && other.GetType() == GetType() && other.Access == Access && other.Label == Label && Equals(other.Default, Default) && Equals(other.UndefinedValue, UndefinedValue);

        public bool IsValueUndefined(object value)
        {
            if (value == null || UndefinedValue == null)
                return false;
            var q = value as Quantity;
            var u = UndefinedValue as Quantity;
            double a, b;
            // Numbers are compared as doubles, and quantities are first reduced to their Value, so
            // an int 0 matches an UndefinedValue of 0.0; units are ignored.
            if (TryDouble(q != null ? (object)q.Value : value, out a) && TryDouble(u != null ? (object)u.Value : UndefinedValue, out b))
                return a == b;
            return Equals(value, UndefinedValue);
        }

        private static bool TryDouble(object o, out double d)
        {
            d = 0;
            // Strings and booleans are not taken as numbers, so "0" does not match an
            // UndefinedValue of 0.
            if (!(o is IConvertible) || o is string || o is bool)
                return false;
            d = Convert.ToDouble(o, CultureInfo.InvariantCulture);
            return true;
        }

        /// <summary>Marks a text property (e.g. "Label") as already translated.</summary>
        public void SetPropertyTranslated(string property) => _translated.Add(property);

        public bool IsPropertyTranslated(string property) => _translated.Contains(property);

        public object GetPropertyUntranslated(string property) => GetType().GetProperty(property)?.GetValue(this, null);

        /// <summary>Converts a value between the types properties use, strings read and written in the invariant culture.</summary>
        public static object ChangeType(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            // A Nullable target converts to its underlying type, so int? is handled as int.
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target == typeof(string))
            {
                // An array of any element type becomes its items converted one by one and joined
                // with commas, e.g. {1, 2} gives "1,2".
                var array = value as Array;
                if (array != null && !(value is string))
                {
                    var parts = new List<string>();
                    foreach (object o in array)
                        parts.Add((string)ChangeType(o, typeof(string)));
                    return string.Join(",", parts);
                }
                // Doubles and floats use the round-trip format "R", so the text parses back to the
                // same number.
                return value is IFormattable ? ((IFormattable)value).ToString(value is double || value is float ? "R" : null, CultureInfo.InvariantCulture) : value.ToString();
            }
            var s = value as string;
            if (target.IsEnum)
                return s != null ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
            if (target == typeof(Quantity))
                return s != null ? new Quantity(s) : new Quantity(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            if (value is Quantity)
                value = ((Quantity)value).Value;
            if (target == typeof(string[]) && s != null)
                return s.Length == 0 ? new string[0] : s.Split(',');
            // Other text is trimmed first, so " 42 " converts to 42 for int; a failure throws
            // here, and Validate wraps it.
            return Convert.ChangeType(s != null ? s.Trim() : value, target, CultureInfo.InvariantCulture);
        }
    }
}
