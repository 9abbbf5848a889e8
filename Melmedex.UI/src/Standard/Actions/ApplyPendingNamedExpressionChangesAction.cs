/*
 * A GUI operation named ApplyPendingNamedExpressionChanges reads an expression scope provider from
 * its argument bag and has it apply its pending changes. The args class is a typed view over one
 * string key of GuiOperationArgs, and the action reads nothing else.
 */
using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard.Actions
{
    public class ApplyPendingNamedExpressionChangesArgs : GuiOperationArgs
    {
        /// <summary>
        /// The source to which the named expression belongs
        /// </summary>
        public IExpressionScopeProvider ExpressionScopeProvider
        { 
            // The as cast returns null when the stored value is not an IExpressionScopeProvider.
            get { return this["ExpressionScopeProvider"] as IExpressionScopeProvider; } 
            set { this["ExpressionScopeProvider"] = value; } 
        }
    }

    [GuiOperation("ApplyPendingNamedExpressionChanges")]
    [TypedAction(ArgsType = typeof(ApplyPendingNamedExpressionChangesArgs))]
    public class ApplyPendingNamedExpressionChangesAction : GuiOperation<ApplyPendingNamedExpressionChangesArgs>
    {
        public override void Invoke(GuiOperationContext context, ApplyPendingNamedExpressionChangesArgs args)
        {
            // The operation's own command context is handed to the provider, so the changes run
            // through it.
            args.ExpressionScopeProvider.ApplyPendingChanges(context.CommandContext);
        }
    }
}
