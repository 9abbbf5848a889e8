namespace Melmedex.Core.Expressions
{
    /// <summary>Why an expression could not be evaluated.</summary>
    public class ExpressionError
    {
        public ExpressionError(string message, bool isSyntaxError)
        {
            Message = message;
            IsSyntaxError = isSyntaxError;
        }

        public string Message { get; }
        public bool IsSyntaxError { get; }
        /// <summary>The message shown where an assignment would be allowed.</summary>
        public string MessageWhereAssignmentValid => Message;

        public override string ToString() => Message;
    }
}
