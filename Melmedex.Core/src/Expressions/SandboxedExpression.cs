using System;

namespace Melmedex.Core.Expressions
{
    /// <summary>
    /// The expression of one property as three copies: the committed one (in the data model), the
    /// one stored in the edit sandbox and the one the UI edits (exposed).
    /// </summary>
    public class SandboxedExpression
    {
        private readonly ExpressionCore _committed;
        private ExpressionCore _sandbox;
        private readonly Action<ExpressionCore, bool> _store;

        public SandboxedExpression(ExpressionCore committed, ExpressionCore sandbox, Action<ExpressionCore, bool> store)
        {
            _committed = committed;
            _sandbox = sandbox;
            _store = store;
            ExposedExpression = sandbox.Clone();
        }

        public ExpressionCore ExposedExpression { get; set; }

        public bool ExposedHasChangedFromSandbox => !ExposedExpression.IsSameAs(_sandbox);

        public bool SandboxHasChangedFromCommitted => !_sandbox.IsSameAs(_committed);

        public void StoreInSandbox(bool setByUser)
        {
            _sandbox = ExposedExpression.Clone();
            _store(_sandbox, setByUser);
        }

        public void Reset() => ExposedExpression = _sandbox.Clone();
    }
}
