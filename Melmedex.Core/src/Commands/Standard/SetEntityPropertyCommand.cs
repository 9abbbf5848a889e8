/*
 * Sets a property and makes the change undoable. Execute captures the property's current
 * expression and user-set flag, then sets the new value. RecordUndoAndPublish then captures the
 * resulting state and records an UndoEntry whose undo and redo each restore one of the two states.
 * The lazy Register and the recording helper are shared with SetPropertyExpressionCommand. Each
 * set, undo and redo publishes EntityModified for the entity and the one changed property.
 */
using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Core.Commands.Standard
{
    /// <summary>Sets a property of an entity through its spec (a step that can be undone) and tells the observers.</summary>
    public static class SetEntityPropertyCommand
    {
        public const string Name = "DataModel.SetEntityProperty";

        public static void InvokeAndWait(IProtectedContext context, DataReference entity, string propertyName, object value)
        {
            // Registers this body on first use only.
            Register(context, Name, Execute);
            context.InvokeAsync(Name, "Entity", entity, "PropertyName", propertyName, "Value", value).Wait();
        }

        /// <summary>
        /// If the name is already registered, the given body is not used.
        /// </summary>
        internal static void Register(IQueryContext context, string name, System.Func<IProtectedContext, CommandManager.ArgDictionary, object> body)
        {
            CommandManager commands = CommandHelper.KernelOf(context).CommandManager;
            if (commands.GetCommand(name) == null)
                commands.Register(new CommandSpec(name, body));
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            var entity = args.Get<DataReference>("Entity");
            string property = args.Get<string>("PropertyName");
            // A missing or wrong-typed "Entity" argument arrives as null and throws here; Invoke
            // stores the exception and Wait rethrows it wrapped.
            ProjectDataModel model = entity.Container.Model;
            // Captured before the change, so undo can put back either the earlier expression or
            // the earlier value.
            var before = model.GetPropertyExpression(entity, property);
            bool wasSetByUser = model.HasPropertyBeenSetByUser(entity, property);
            // The indexer requires a "Value" entry; InvokeAndWait always passes one, even when it
            // is null.
            model.SetProperty(entity, property, args["Value"]);
            RecordUndoAndPublish(context, entity, property, before, wasSetByUser);
            return null;
        }

        /// <summary>Records the undo step that puts back the value or expression the property had, and publishes EntityModified.</summary>
        internal static void RecordUndoAndPublish(IProtectedContext context, DataReference entity, string property, Expressions.ExpressionCore before, bool wasSetByUser)
        {
            ProjectDataModel model = entity.Container.Model;
            // Captured after the change, so redo restores what the model actually holds.
            var after = model.GetPropertyExpression(entity, property);
            System.Action<Expressions.ExpressionCore, bool> restore = (e, byUser) =>
            {
                // A stored expression is restored as an expression; otherwise the plain value is
                // restored with the given user-set flag.
                if (e.HasExpression)
                    model.SetPropertyExpression(entity, property, e.ExpressionOrAssignment);
                else
                    model.SetProperty(entity, property, e.Value, byUser);
                Publish(context, entity, property);
            };
            // Undo restores the earlier state with its original flag. Redo restores the later
            // state and always marks it as set by the user.
            CommandHelper.KernelOf(context).CommandManager.RecordUndo(new UndoEntry(Locale.Message.Format("Set {0}", property),
                () => restore(before, wasSetByUser), () => restore(after, true)));
            // Published once for the change itself; undo and redo publish again through restore.
            Publish(context, entity, property);
        }

        private static void Publish(IProtectedContext context, DataReference entity, string property)
        {
            var modified = new StandardDataEvent("EntityModified", Name);
            modified.AddDataEntity(entity);
            // MemberPaths names exactly one property, the one that changed.
            modified.AddData("MemberPaths", new System.Collections.ObjectModel.ReadOnlyCollection<string>(new[] { property }));
            context.EventManager.PublishAndWait(modified);
        }
    }
}
