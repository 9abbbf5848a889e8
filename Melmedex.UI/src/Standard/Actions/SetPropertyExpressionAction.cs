/*
 * Sets an entity property either as an expression or as a plain value, depending on whether the
 * ExpressionCore passed in NewValue holds an expression.
 */
using Melmedex.UI.Attributes;
using Melmedex.Core.Commands;
using Melmedex.Core.Commands.Standard;
using Melmedex.Core.DataModel;
using Melmedex.Core.Expressions;
using Melmedex.Core.Locale;


namespace Melmedex.UI.Standard.Actions
{
    [GuiOperation("SetPropertyExpression")]
    [TypedAction(ArgsType = typeof(SetEntityPropertyArgs))]
    public class SetPropertyExpressionAction : GuiOperation<SetEntityPropertyArgs>
    {
        public override void Invoke(GuiOperationContext context, SetEntityPropertyArgs args)
        {
            // Hard cast: NewValue must be an ExpressionCore here, unlike in
            // SetEntityPropertyAction.
            var newValue = (ExpressionCore)args.NewValue;
            // With an expression, its text is stored through SetPropertyExpressionCommand;
            // otherwise newValue.Value goes through SetEntityPropertyCommand, the same path
            // SetEntityPropertyAction uses.
            if (newValue.HasExpression)
            {
                SetPropertyExpressionCommand.InvokeAndWait(context.CommandContext, args.Entity, args.PropertyName, newValue.ExpressionOrAssignment);
            }
            else
            {
                SetEntityPropertyCommand.InvokeAndWait(context.CommandContext, args.Entity, args.PropertyName, newValue.Value);
            }
        }
    }
}
