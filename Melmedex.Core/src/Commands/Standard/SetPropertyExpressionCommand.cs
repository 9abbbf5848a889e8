/*
 * Gives a property an expression in the same way SetEntityPropertyCommand sets a value. It
 * registers under its own name through that class's Register and reuses its undo recording, so
 * undo restores the earlier value or expression.
 */
using Melmedex.Core.DataModel;

namespace Melmedex.Core.Commands.Standard
{
    /// <summary>Gives a property of an entity an expression (a step that can be undone); its value follows the expression.</summary>
    public static class SetPropertyExpressionCommand
    {
        public const string Name = "DataModel.SetPropertyExpression";

        public static void InvokeAndWait(IProtectedContext context, DataReference entity, string propertyName, string expression)
        {
            SetEntityPropertyCommand.Register(context, Name, Execute);
            context.InvokeAsync(Name, "Entity", entity, "PropertyName", propertyName, "Expression", expression).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            var entity = args.Get<DataReference>("Entity");
            string property = args.Get<string>("PropertyName");
            var model = entity.Container.Model;
            var before = model.GetPropertyExpression(entity, property);
            bool wasSetByUser = model.HasPropertyBeenSetByUser(entity, property);
            // Unlike "Value" in the value command, a missing "Expression" argument is not an error
            // here; Get passes null to the model.
            model.SetPropertyExpression(entity, property, args.Get<string>("Expression"));
            SetEntityPropertyCommand.RecordUndoAndPublish(context, entity, property, before, wasSetByUser);
            return null;
        }
    }
}
