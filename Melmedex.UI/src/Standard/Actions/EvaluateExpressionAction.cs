/*
 * EvaluateExpressionAction copies expression text from its arguments into an ExpressionCore.
 * EvaluateExpressionArgs exposes three string keys as typed properties.
 */
using Melmedex.Core.DataModel;
using Melmedex.Core.Expressions;
using Melmedex.UI.Attributes;

namespace Melmedex.UI.Standard.Actions
{
    public class EvaluateExpressionArgs : GuiOperationArgs
    {
        /// <summary>
        /// Each getter uses an as cast, so a value of the wrong type reads as null.
        /// </summary>
        public ExpressionCore ExpressionWrapper { get { return this["ExpressionWrapper"] as ExpressionCore; } set { this["ExpressionWrapper"] = value; } }
        public string ExpressionOrAssignment { get { return this["ExpressionOrAssignment"] as string; } set { this["ExpressionOrAssignment"] = value; } }
        /// <summary>
        /// Unit is carried in the arguments but Invoke does not read it.
        /// </summary>
        public string Unit { get { return this["Unit"] as string; } set { this["Unit"] = value; } }
    }

    [GuiOperation("EvaluateExpression")]
    [TypedAction(ArgsType = typeof(EvaluateExpressionArgs))]
    public class EvaluateExpressionAction : GuiOperation<EvaluateExpressionArgs>
    {
        public override void Invoke(GuiOperationContext context, EvaluateExpressionArgs args)
        {
            // The only effect here is assigning the text to the wrapper's ExpressionOrAssignment;
            // any evaluation is up to that property.
            args.ExpressionWrapper.ExpressionOrAssignment = args.ExpressionOrAssignment;
        }
    }
}
