using Melmedex.Core.Commands;
using Melmedex.Core.DataModel;

namespace Melmedex.Core.FileManagement.Queries
{
    /// <summary>A property of an entity, read from the data model that holds it.</summary>
    public static class GetEntityPropertyQuery
    {
        public static object InvokeAndWait(IQueryContext context, DataReference entity, string propertyName)
        {
            return entity.Container.Model.GetProperty(entity, propertyName);
        }
    }
}
