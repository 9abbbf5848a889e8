/*
 * SetNamedExpressionAction asks an ExpressionCore from its arguments to apply its named expression
 * through the operation's command context.
 */
using Melmedex.UI.Attributes;
using Melmedex.Core.Commands;
using Melmedex.Core.Locale;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.DataModel.ProjectSystem;
using Melmedex.Core.DataModel;
using Melmedex.Core.Expressions;


namespace Melmedex.UI.Standard.Actions
{
    public class SetNamedExpressionArgs : GuiOperationArgs
    {
        public ExpressionCore ExpressionWrapper
        {
            // Stored under "Expression", not "ExpressionWrapper", so raw-key callers must use that
            // string; a value of another type reads as null.
            get { return this["Expression"] as ExpressionCore; }
            set { this["Expression"] = value; }
        }
    }

    [GuiOperation("SetNamedExpression")]
    [TypedAction(ArgsType = typeof(SetNamedExpressionArgs))]
    public class SetNamedExpressionAction : GuiOperation<SetNamedExpressionArgs>
    {
        public override void Invoke(GuiOperationContext context, SetNamedExpressionArgs args)
        {
             // Applying goes through the command context rather than changing the expression
             // directly.
             args.ExpressionWrapper.ApplyNamedExpression(context.CommandContext);
        }
    }
}
