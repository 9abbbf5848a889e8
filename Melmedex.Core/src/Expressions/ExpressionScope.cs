/*
 * Keeps named expressions in a dictionary; a sandbox made by CreateClonedSandbox looks names up
 * locally first, then through its parent. Sets go only to the local dictionary, so a sandbox's
 * edits stay pending until ApplyPendingChanges copies them into the parent or
 * DiscardPendingChanges drops them.
 */
using System.Collections.Generic;
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Core.Expressions
{
    /// <summary>
    /// The named expressions (parameters) of a project. A cloned sandbox sees its parent's names
    /// and keeps its own changes pending until ApplyPendingChanges stores them in the parent.
    /// </summary>
    public class ExpressionScope : IExpressionScopeProvider
    {
        private readonly ExpressionScope _parent;
        private readonly Dictionary<string, ExpressionCore> _expressions = new Dictionary<string, ExpressionCore>();

        public ExpressionScope() { }

        private ExpressionScope(ExpressionScope parent) { _parent = parent; }

        public ExpressionCore GetNamedExpression(string name)
        {
            ExpressionCore e;
            // A name missing here is looked up in the parent chain; the root scope returns null
            // for an unknown name.
            return _expressions.TryGetValue(name, out e) ? e : _parent?.GetNamedExpression(name);
        }

        public void SetNamedExpression(ExpressionCore expression) => _expressions[expression.Name] = expression;

        public IExpressionScopeProvider CreateClonedSandbox() => new ExpressionScope(this);

        public void DiscardPendingChanges()
        {
            // On the root scope the dictionary holds the committed names, so discarding does
            // nothing there.
            if (_parent != null)
                _expressions.Clear();
        }

        public bool ApplyPendingChanges(IQueryContext context)
        {
            if (_parent == null || _expressions.Count == 0)
                return false;
            foreach (ExpressionCore e in _expressions.Values)
                _parent.SetNamedExpression(e);
            // Clearing makes a second apply with no new edits return false.
            _expressions.Clear();
            return true;
        }
    }
}
