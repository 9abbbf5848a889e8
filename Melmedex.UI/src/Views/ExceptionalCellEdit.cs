using System;

using Melmedex.Utilities;
using Melmedex.Utilities.Sdk;

namespace Melmedex.UI.Views
{
    /// <summary>
    /// Encapsulates exception information during cell edit process  
    /// If there's exception, these lets user specify a default replacement value
    /// to commit.
    /// </summary>
    [Published(Level = SupportLevel.Supported)]
    public class ExceptionalCellEdit
    {
        /// <summary>
        /// SameValue is reported when the input equals the value the cell already holds.
        /// </summary>
        public enum ExceptionType { CellReadonly, SpecValidationFailed, SameValue }
        private ExceptionType _exception;
        private string _inputVal, _commitValue;
        private string _oldVal;

        /// <summary>
        /// ValueToCommit always starts as null, which leaves the cell unchanged unless a handler
        /// sets it.
        /// </summary>
        internal ExceptionalCellEdit(ExceptionType exception, string input, string oldValue)
        {
            _exception = exception;
            _inputVal = input;
            _oldVal = oldValue;
            _commitValue = null;
        }

        /// <summary>
        /// Exception that just happened
        /// </summary>
        public ExceptionType Exception
        {
            get { return _exception; }
        }
       
        /// <summary>
        /// The input value user specified
        /// </summary>
        public string UserInput
        {
            get { return _inputVal; }
            // Settable, so a handler can replace the rejected text.
            set { _inputVal = value; }
        }

        /// <summary>
        /// Default Fall-back value to commit if any exception referenced in 
        /// ExceptionalEditResult.Exception happens. You should set this before
        /// return ture.
        /// If null, will stay un-changed.
        /// </summary>
        public string ValueToCommit
        {
            get { return _commitValue; }
            set { _commitValue = value; }
        }

        /// <summary>
        /// The value before editing this cell
        /// </summary>
        public string OldValue
        {
            get { return _oldVal; }
        }
    }
}
