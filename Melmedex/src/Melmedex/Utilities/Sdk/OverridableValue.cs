using System;

namespace Melmedex.Utilities.Sdk
{
    /// <summary>
    /// A value that can be overridden for a scope: the override holds until the returned object is disposed.
    /// </summary>
    public class OverridableValue<T>
    {
        private T _value;

        public OverridableValue(T value)
        {
            _value = value;
        }

        public T Value
        {
            get { return _value; }
        }

        public IDisposable OverrideValue(T temporaryValue)
        {
            T oldValue = _value;
            _value = temporaryValue;
            return new ScopedOperation(() => _value = oldValue);
        }
    }
}
