using Melmedex.Core.Commands;
using Melmedex.Core.Expressions;

namespace Melmedex.Core.DataModel.ProjectSystem
{
    /// <summary>Gives expressions the named expressions (parameters) they may refer to.</summary>
    public interface IExpressionScopeProvider
    {
        /// <summary>The named expression, or null when there is none of that name.</summary>
        ExpressionCore GetNamedExpression(string name);

        void SetNamedExpression(ExpressionCore expression);

        IExpressionScopeProvider CreateClonedSandbox();

        void DiscardPendingChanges();

        /// <summary>Stores the sandbox's changed named expressions in the scope it was cloned from; true when any was stored.</summary>
        bool ApplyPendingChanges(IQueryContext context);
    }
}
