using Melmedex.Core.DataModel;
using Melmedex.Core.DataModel.ProjectSystem;

namespace Melmedex.Core.Commands.Standard
{
    /// <summary>
    /// Settles an entity from the data model, which is the master of its state: the entity must
    /// exist, and EntityModified tells the observers (a property editor's sandbox) to read it again.
    /// </summary>
    public static class ResolveDataObjectCommand
    {
        public const string Name = "DataModel.ResolveDataObject";

        public static void InvokeAndWait(IProtectedContext context, DataReference entity)
        {
            context.InvokeAsync(Name, "Entity", entity).Wait();
        }

        internal static object Execute(IProtectedContext context, CommandManager.ArgDictionary args)
        {
            var entity = args.Get<DataReference>("Entity");
            if (entity == null || !entity.IsAlive)
                throw new DataEntityNotFoundException(Locale.Message.Format("The entity {0} does not exist.", entity));
            var resolved = new StandardDataEvent("EntityModified", Name);
            resolved.AddDataEntity(entity);
            context.EventManager.PublishAndWait(resolved);
            return null;
        }
    }
}
